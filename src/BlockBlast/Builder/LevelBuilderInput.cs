/*
 * Draws a rubber-band rectangle while the left mouse button is held and selects the level builder
 * cells inside it after release, and also handles single-cell clicks. Update converts the mouse to
 * world space: a press fixes one corner, drags move the other, and ShowLine redraws four UI Image
 * lines on the canvas. Release hides the lines and arms a frame countdown; when it reaches zero,
 * SetSelectedCells picks the cells inside the last rectangle. SelectCell toggles one cell and
 * raises the static Clicked flag for the next Update. Both paths share SelectedCells and each
 * cell's SelectedIndicator, and holding Shift makes either one add to the selection instead of
 * replacing it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    public class LevelBuilderInput : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; other code reaches this handler through it, for example when a
        /// clicked cell calls SelectCell.
        /// </summary>
        public static LevelBuilderInput instance;
        /// <summary>
        /// ShowLine indexes these as 0 top, 1 right, 2 bottom and 3 left, so at least four images
        /// are needed.
        /// </summary>
        public Image[] lines;
        /// <summary>
        /// mouseDown is the corner fixed at the press and lastMousePosition the dragged corner,
        /// both in world space with z set to 0.
        /// </summary>
        private Vector3 mouseDown, lastMousePosition;
        public List<LevelBuilderCell> SelectedCells = new List<LevelBuilderCell>();

        /// <summary>
        /// The rectangle's corners after ordering by ShowLine, kept in world space so
        /// SetSelectedCells can compare them with cell positions.
        /// </summary>
        private Vector3 topRight;
        private Vector3 bottomLeft;
        public RectTransform canvas;
        /// <summary>
        /// Refreshed every Update after mouse handling, so SelectCell and SetSelectedCells see the
        /// key state of the latest frame.
        /// </summary>
        public bool ShiftPressed;
        public static bool Clicked;

        private void Awake()
        {
            instance = this;
        }
        /// <summary>
        /// Frames left before a released rectangle is applied; 0 means nothing is pending.
        /// </summary>
        private int countFramesDelay = 0;
        // Update is called once per frame
        private void Update()
        {
            // A cell click sets Clicked, so the frame that handled it skips drag handling; the
            // click's press has drawn the outline and may have queued a rectangle, so the outline
            // goes and the rectangle is dropped, else it would clear the cell just selected.
            if (Clicked)
            {
                Clicked = false;
                foreach (Image line in lines)
                {
                    line.gameObject.SetActive(false);
                }
                countFramesDelay = 0;

                return;
            }
            Vector3 mousePosition = Input.mousePosition;

            // ScreenToWorldPoint needs a depth, here 10 units in front of the camera; z is then
            // zeroed so the corners and the movement check stay on the z = 0 plane.
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;

            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown(mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                // Skips redrawing when the pointer has not moved since the last frame.
                if (lastMousePosition != mousePosition)
                {
                    OnMouseMoved(mousePosition);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePosition);
            }
            ShiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            if (countFramesDelay > 0)
            {
                countFramesDelay--;
                if (countFramesDelay == 0)
                {
                    SetSelectedCells();
                }
            }
        }

        private void OnMouseDown(Vector3 mousePosition)
        {
            mouseDown = mousePosition;
            // Draws a zero-size rectangle at the press point by treating the press as the first
            // move.
            OnMouseMoved(mousePosition);
        }

        private void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            ShowLine();
        }

        private void OnMouseUp(Vector3 mousePosition)
        {
            foreach (Image line in lines)
            {
                line.gameObject.SetActive(false);
            }
            // Traced: on the release frame this sets 2 and the countdown below lowers it to 1; the
            // next Update lowers it to 0 and applies the selection. A click handled in that next
            // frame resets it to 0 first, so the rectangle is never applied.
            countFramesDelay = 2;
        }

        private void ShowLine()
        {
            // Orders the two corners whatever the drag direction. Example: mouseDown (1,3) and
            // last (4,2) give topRight (1,3), then its x becomes 4, so (4,3); bottomLeft starts as
            // (4,2), then its x becomes 1, so (1,2).
            topRight = (lastMousePosition.y > mouseDown.y) ? lastMousePosition : mouseDown;
            topRight.x = (lastMousePosition.x > mouseDown.x) ? lastMousePosition.x : mouseDown.x;
            bottomLeft = (lastMousePosition.y > mouseDown.y) ? mouseDown : lastMousePosition;
            bottomLeft.x = (lastMousePosition.x > mouseDown.x) ? mouseDown.x : lastMousePosition.x;

            // Lines are placed in the canvas's local space, so the corners are converted and their
            // z dropped.
            Vector3 newTopRight = canvas.InverseTransformPoint(topRight);
            Vector3 newBottomLeft = canvas.InverseTransformPoint(bottomLeft);
            newTopRight.z = 0;
            newBottomLeft.z = 0;

            // Width and height of the rectangle in canvas units, never negative because the
            // corners are already ordered.
            Vector3 differense = newTopRight - newBottomLeft;

            foreach (Image line in lines)
            {
                line.gameObject.SetActive(true);
            }
            float thickness = 5; //it's image thickness
            //Top line
            lines[0].transform.localPosition = newTopRight - new Vector3(differense.x / 2, 0, 0);
            lines[0].rectTransform.sizeDelta = new Vector2(differense.x, thickness);

            //Right line
            lines[1].transform.localPosition = newTopRight - new Vector3(0, differense.y / 2, 0);
            lines[1].rectTransform.sizeDelta = new Vector2(thickness, differense.y);

            //Bottom line
            lines[2].transform.localPosition = newBottomLeft + new Vector3(differense.x / 2, 0, 0);
            lines[2].rectTransform.sizeDelta = new Vector2(differense.x, thickness);

            //Left line
            lines[3].transform.localPosition = newBottomLeft + new Vector3(0, differense.y / 2);
            lines[3].rectTransform.sizeDelta = new Vector2(thickness, differense.y);
        }

        private void SetSelectedCells()
        {
            // Without Shift, the previous selection is cleared and its indicators hidden before
            // new cells are added.
            if (!ShiftPressed)
            {
                foreach (LevelBuilderCell selectedCell in SelectedCells)
                {
                    selectedCell.SelectedIndicator.SetActive(false);
                }
                SelectedCells.Clear();
            }
            foreach (LevelBuilderCell cell in LevelBuilderHandler.instance.AllCells)
            {
                // Null entries in AllCells are skipped.
                if (cell == null)
                {
                    continue;
                }

                // Strict comparisons leave out cells whose position lies exactly on an edge; the
                // Contains check prevents duplicates when Shift keeps the earlier selection.
                if (cell.transform.position.x < topRight.x
                    && cell.transform.position.x > bottomLeft.x
                    && cell.transform.position.y < topRight.y
                    && cell.transform.position.y > bottomLeft.y
                    && !SelectedCells.Contains(cell))
                {
                    SelectedCells.Add(cell);
                    cell.SelectedIndicator.SetActive(true);
                }
            }
        }

        public void SelectCell(LevelBuilderCell selectedCell)
        {
            Clicked = true;
            // Read before any clearing, so without Shift a click on a selected cell clears
            // everything and leaves that cell deselected; with Shift it toggles only that cell.
            bool wasSelected = SelectedCells.Contains(selectedCell);
            if (!ShiftPressed)
            {
                foreach (LevelBuilderCell cell in SelectedCells)
                {
                    cell.SelectedIndicator.SetActive(false);
                }
                SelectedCells.Clear();
            }
            if (!wasSelected)
            {
                SelectedCells.Add(selectedCell);
                selectedCell.SelectedIndicator.SetActive(true);
            }
            else
            {
                SelectedCells.Remove(selectedCell);
                selectedCell.SelectedIndicator.SetActive(false);
            }
        }
    }
}
