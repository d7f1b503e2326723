/*
 * A brick that deactivates itself the first time a ball reports hitting it.
 */
using UnityEngine;

namespace BrickBreaker
{
    public class Brick : MonoBehaviour
    {
        void Start()
        {

        }

        public void OnBallHit(Ball ball)
        {
            gameObject.SetActive(false);
        }
    }
}
