/*
 * Relays two animation-finished signals to listeners: each call method first bumps its own public
 * counter, then raises its matching event only when at least one handler is subscribed.
 */
using UnityEngine;

namespace MatchThree
{
    public class AnimationListener : MonoBehaviour
    {
        public int raiseCountDestroy;
        public int raiseCountChange;

        public event System.Action OnDestroyAnimFinish;
        public event System.Action OnChangeAnimFinish;

        public void OnDestroyAnimFinishCall()
        {
            raiseCountDestroy++;
            if (OnDestroyAnimFinish != null)
                OnDestroyAnimFinish();
        }

        public void OnChangeAnimFinishCall()
        {
            raiseCountChange++;
            if (OnChangeAnimFinish != null)
                OnChangeAnimFinish();
        }
    }
}
