/*
 * Builds the brick-breaker wall and publishes its dimensions. Awake stores the static instance and
 * fills an 11 by 15 grid between scene objects named LeftEdge, RightEdge and TopEdge. Ball and
 * Paddle read BrickSize and WorldWidth from here.
 */
using UnityEngine;

namespace BrickBreaker
{
    public class BricksHandler : MonoBehaviour
    {
        public const int XCount = 11;
        public const int YCount = 15;

        public static BricksHandler instnace;

        public GameObject BrickPrefab;
        public Vector2 BrickSize;

        public float WorldWidth;

        private void Awake()
        {
            instnace = this;
            Create();
        }

        public void Create()
        {
            CreateBricks();
        }

        private void CreateBricks()
        {
            var leftEdge = GameObject.Find("LeftEdge");
            var rightEdge = GameObject.Find("RightEdge");
            var topEdge = GameObject.Find("TopEdge");

            // WorldWidth is the distance between the two edges. Later placement centres the grid
            // on x = 0 rather than on the edges themselves.
            WorldWidth = rightEdge.transform.position.x - leftEdge.transform.position.x;

            var y = topEdge.transform.position.y;
            // Each brick is one eleventh of the width and half as tall. With a width of 11, a
            // brick is 1 by 0.5.
            BrickSize.x = WorldWidth / XCount;
            BrickSize.y = BrickSize.x / 2;

            var tmpScale = BrickPrefab.transform.localScale;
            tmpScale.x = tmpScale.x * (BrickSize.x / BrickPrefab.GetComponent<SpriteRenderer>().bounds.size.x);
            tmpScale.y = tmpScale.y * (BrickSize.y / BrickPrefab.GetComponent<SpriteRenderer>().bounds.size.y);
            // Rescales BrickPrefab itself, so every Instantiate copy inherits the brick size.
            BrickPrefab.transform.localScale = tmpScale;

            for (int x = 0; x < XCount; x++)
            {
                for (int i = 0; i < YCount; i++)
                {
                    var brick = Instantiate(BrickPrefab);
                    // With width 11, column 0 is centred at x = -5, and row 0 sits a quarter-unit
                    // below the top edge, with each row 0.5 lower.
                    brick.transform.position = new Vector3(x * BrickSize.x - WorldWidth / 2 + BrickSize.x / 2, y - i * BrickSize.y - BrickSize.y / 2, 0);
                    brick.SetActive(true);
                }
            }
        }
    }
}
