/*
 * Moves the paddle toward the mouse's x while the left button is held, at Speed units per second.
 * It keeps the paddle inside the world width, allowing for its current size. The size is set in
 * brick widths at Start and whenever the public request field holds 0 or more.
 */
using UnityEngine;

namespace BrickBreaker
{
    public class Paddle : MonoBehaviour
    {
        private float Size;
        private void Start()
        {
            // Size 1 means three brick widths.
            ChangeSize(1);
        }
        public float Speed;
        void Update()
        {
            var mousePosition = Input.mousePosition;
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;

            if (Input.GetMouseButton(0))
            {
                MoveTo(checkBounds(ref mousePosition.x));
            }
        }

        private void MoveTo(float x)
        {
            // A 0.05 dead zone stops the paddle jittering around a target it has reached.
            if (Mathf.Abs(transform.position.x - x) < 0.05f) return;

            var step = Speed * Time.deltaTime;
            var pos = transform.position;
            pos.x += x > pos.x ? step : -step;
            pos.x = checkBounds(ref pos.x);
            transform.position = pos;
        }

        private float checkBounds(ref float x)
        {
            // With WorldWidth 11 and Size 3, the centre is held between -4 and 4. The parameter is
            // also written back through ref.
            if (x < -BricksHandler.instnace.WorldWidth * 0.5f + Size * 0.5f)
                x = -BricksHandler.instnace.WorldWidth * 0.5f + Size * 0.5f;

            if (x > BricksHandler.instnace.WorldWidth * 0.5f - Size * 0.5f)
                x = BricksHandler.instnace.WorldWidth * 0.5f - Size * 0.5f;
            return x;
        }

        public int a;

        private void LateUpdate()
        {
            // Any value of 0 or more is applied once in LateUpdate and then reset to -1, which is
            // ignored.
            if (a > -1)
            {
                ChangeSize(a);
                a = -1;
            }
        }

        private void ChangeSize(int size)
        {
            Size = BricksHandler.instnace.BrickSize.x;

            // Case 0 gives 2 brick widths, 1 gives 3 and 2 gives 4; any other value leaves one
            // brick width.
            switch (size)
            {
                case 0:
                    Size *= 2f;
                    break;
                case 1:
                    Size *= 3f;
                    break;
                case 2:
                    Size *= 4f;
                    break;
                default:
                    break;
            }

            var tmpScale = transform.localScale;
            // Multiplies the current scale by the desired width over the current rendered width,
            // so the sprite ends up Size wide from any previous scale.
            tmpScale.x = tmpScale.x * (Size / GetComponent<SpriteRenderer>().bounds.size.x);
            transform.localScale = tmpScale;
            // A 0.06 nudge is just past the dead zone, so MoveTo takes a step and re-clamps the
            // paddle for its new size.
            MoveTo(transform.position.x - 0.06f);
        }
    }
}
