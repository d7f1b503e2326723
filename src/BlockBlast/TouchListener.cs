/*
 * Turns left mouse input into board tiles each frame. The screen position is projected onto the
 * world plane at z 0; a press or a changed drag position goes to GameHandler as a touch-down, and
 * a release as a touch-up. GetTileFromTouch finds tiles using board corners cached in static
 * fields at Start, and returns null for points off the board.
 */
using UnityEngine;

namespace BlockBlast
{
    public class TouchListener : MonoBehaviour
    {

        private Vector3 lastMousePosition;
        private static Vector3 topRight;
        private static Vector3 downLeft;

        void Start ()
        {
            initCorners ();

        }

        void initCorners ()
        {
            var rect = Board.instance.BoardParent;
            var corners = new Vector3[4];

            rect.GetWorldCorners (corners);

            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so indices
            // 0 and 2 are opposite corners.
            downLeft = corners [0];
            topRight = corners [2];

        }

        void Update ()
        {

            var mousePosition = Input.mousePosition;
            // ScreenToWorldPoint needs a depth from the camera; z is then zeroed so later
            // comparisons ignore it.
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint (mousePosition);


            mousePosition.z = 0;


            if (Input.GetMouseButtonDown (0)) {

                OnMouseDown (mousePosition);

            } else if (Input.GetMouseButton (0)) {
                // Only real moves send events; lastMousePosition is set in OnMouseMoved, which a
                // press also runs.
                if (lastMousePosition != mousePosition) {
                    OnMouseMoved (mousePosition);
                }
            } else if (Input.GetMouseButtonUp (0)) {
                OnMouseUp (mousePosition);

            }



        }

        void OnMouseDown (Vector3 mousePosition)
        {
           
            OnMouseMoved (mousePosition);
        }


        void OnMouseMoved (Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            GameHandler.instance.OnTouchDownTile (GetTileFromTouch (mousePosition));


        }

        void OnMouseUp (Vector3 mousePosition)
        {
            GameHandler.instance.OnTouchUpTile (GetTileFromTouch (mousePosition));

        }

        public static Tile GetTileFromTouch (Vector3 position)
        {
            if (position.x > topRight.x || position.y > topRight.y || position.x < downLeft.x || position.y < downLeft.y) {
                return null;
            }

            var boardWidth = Mathf.Abs (downLeft.x - topRight.x);
            var boardHeight = Mathf.Abs (downLeft.y - topRight.y);
            // With a 4.5-unit board and 9 cells a tile is 0.5 wide, so a point 1.3 right of the
            // left edge gives 2.6, which is column 2.
            var tileWidth = boardWidth / Board.MaxBoardCells;
            var tileHeight = boardHeight / Board.MaxBoardCells;

            // Truncation picks the cell; a point on the top or right edge, or a hair inside it by
            // rounding, gives index 9, past a nine-wide grid: it is off the board too.
            var tileX = (int)(Mathf.Abs (downLeft.x - position.x) / tileWidth);
            var tileY = (int)(Mathf.Abs (downLeft.y - position.y) / tileHeight);


            return tileX < Board.MaxBoardCells && tileY < Board.MaxBoardCells ? Board.instance.BoardTiles [tileX] [tileY] : null;
        }
    }
}
