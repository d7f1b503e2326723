/*
 * Turns two public parameterless calls into C# events, so subscribers learn when a destroy or
 * change animation finishes; with no subscribers, each call does nothing.
 */
using UnityEngine;

namespace BlockBlast
{
    public class AnimationListener : MonoBehaviour
    {
        public event System.Action OnDestroyAnimFinish;
        public event System.Action OnChangeAnimFinish;

        public void OnDestroyAnimFinishCall()
        {
            OnDestroyAnimFinish?.Invoke();
        }

        public void OnChangeAnimFinishCall()
        {
            OnChangeAnimFinish?.Invoke();
        }
    }
}
