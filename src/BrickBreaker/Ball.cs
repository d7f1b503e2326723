/*
 * Moves a ball at constant speed and bounces it by raycasting. It uses no collision callbacks.
 * Each physics step casts one brick-height ahead along transform.up and reflects off whatever the
 * mask allows. Paddle hits are re-aimed by the impact offset, and bricks are told they were hit.
 * Size and ray length come from BricksHandler's brick size.
 */
using UnityEngine;

namespace BrickBreaker
{
    public class Ball : MonoBehaviour
    {
        private Rigidbody2D Body;
        public float Speed;

        public LayerMask mask;

        private void OnEnable()
        {
            Body = GetComponent<Rigidbody2D>();

            // Scale ball.
            var tmpScale = transform.localScale;
            // Makes the ball's rendered width equal one brick height; y copies x so the scale
            // stays uniform. BricksHandler.instnace must already be set.
            tmpScale.x = tmpScale.x * (BricksHandler.instnace.BrickSize.y / GetComponent<SpriteRenderer>().bounds.size.x);
            tmpScale.y = tmpScale.x;
            transform.localScale = tmpScale;

            Body.velocity = transform.up * Speed;
        }

        private void FixedUpdate()
        {
            var hit = Physics2D.Raycast(transform.position, transform.up, BricksHandler.instnace.BrickSize.y, mask);

            if (hit.collider != null)
            {
                // Bounce.
                var directionToTake = Vector3.Reflect(transform.up, hit.normal);
                transform.up = directionToTake;

                if (hit.collider.tag == "Paddle")
                {
                    var target = transform.position;
                    // Mirrors the ball's offset from the paddle centre to twice its size. If the
                    // ball is 0.5 right of centre, target x is ball x + 1. Adding one unit up or
                    // down gives direction (1, ±1), so hits further from centre leave at a flatter
                    // angle.
                    target.x = Mathf.Abs(hit.transform.position.x - transform.position.x) * 2;
                    target.x = (transform.position.x > hit.transform.position.x ? 1 : -1) * target.x;
                    target.x = target.x + transform.position.x;

                    target += hit.transform.position.y < transform.position.y ? Vector3.up : -Vector3.up;

                    directionToTake = (target - transform.position);
                }

                if (hit.collider.tag == "Brick")
                {
                    hit.collider.GetComponent<Brick>().OnBallHit(this);
                }


                transform.up = directionToTake;
                // Velocity is reset to Speed on every bounce, which keeps the speed constant
                // whatever the new direction.
                Body.velocity = transform.up * Speed;
            }
        }


        private void OnTriggerEnter2D(Collider2D col)
        {
        }
    }
}
