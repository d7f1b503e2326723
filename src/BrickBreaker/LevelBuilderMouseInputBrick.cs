/*
 * Handles cell selection in the level editor, by click or by dragging a box. Update turns the
 * mouse into world space. A drag draws four UI lines as an outline. Releasing hides them and, a
 * frame later, selects the cells inside the box. SelectCell handles direct clicks and sets the
 * static Clicked flag, which cancels that frame's drag handling. Holding Shift adds to the
 * selection instead of replacing it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BrickBreaker
{
    public class LevelBuilderMouseInputBrick : MonoBehaviour
    {
        public static LevelBuilderMouseInputBrick instance;

        /// <summary>
        /// ShowLine uses elements 0 to 3 as the bottom, left, top and right edges, so at least four
        /// are needed.
        /// </summary>
        public Image[] lines;

        private Vector3 mouseDown;
        private Vector3 lastMousePosition;
        private Vector3 bottomLeft;
        private Vector3 topRight;

        /// <summary>
        /// Each listed cell has its SelectedIndicator on. Both selection paths turn indicators off
        /// before clearing the list.
        /// </summary>
        public List<LevelBuilderBrickCell> SelectedCells
            = new List<LevelBuilderBrickCell>();

        public RectTransform canvas;

        /// <summary>
        /// Refreshed in Update after the mouse is handled, then read when the selection is applied.
        /// </summary>
        public bool ShiftPressed;

        public static bool Clicked;

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            // A cell click sets this, so the same frame's mouse input is not also handled as a
            // drag: the click's outline goes and its queued box is dropped.
            if (Clicked)
            {
                Clicked = false;
                foreach (var item in lines)
                {
                    item.gameObject.SetActive(false);
                }
                countFramesDelay = 0;
                return;
            }

            var mousePosition = Input.mousePosition;
            // A z of 10 is the depth in front of the camera for ScreenToWorldPoint. It is then
            // zeroed so positions compare in the plane.
            mousePosition.z = 10;

            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;

            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown(mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                // The box is redrawn only when the pointer has actually moved.
                if (lastMousePosition != mousePosition)
                    OnMouseMoved(mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePosition);
            }


            ShiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);


            // On release, 2 is set and this same frame drops it to 1; the next frame reaches 0 and
            // selects. A cell click in between resets it to 0 and cancels the box.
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
            // Anchors the box at the press point and draws a zero-size outline.
            OnMouseMoved(mousePosition);
        }

        private void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            ShowLine();
        }

        private int countFramesDelay = 0;

        private void OnMouseUp(Vector3 mousePosition)
        {
            foreach (var item in lines)
            {
                item.gameObject.SetActive(false);
            }


            countFramesDelay = 2;
        }

        private void ShowLine()
        {
            // bottomLeft holds the lower y and the lower x, and topRight the higher of each;
            // SetSelectedCells relies on this.
            bottomLeft = lastMousePosition.y > mouseDown.y ? mouseDown : lastMousePosition;
            bottomLeft.x = lastMousePosition.x > mouseDown.x ? mouseDown.x : lastMousePosition.x;

            topRight = lastMousePosition.y > mouseDown.y ? lastMousePosition : mouseDown;
            topRight.x = lastMousePosition.x > mouseDown.x ? lastMousePosition.x : mouseDown.x;

            // Converts to canvas local space because the outline lines are UI images.
            var bottom = canvas.InverseTransformPoint(bottomLeft);
            var top = canvas.InverseTransformPoint(topRight);
            bottom.z = 0;
            top.z = 0;

            // bottom has the smaller coordinates, so diff is zero or negative. With bottom (0,0)
            // and top (100,50), diff is (-100,-50); the bottom line centres at (50,0), left at
            // (0,25), top at (50,50) and right at (100,25).
            var diff = bottom - top;

            foreach (var item in lines)
            {
                item.gameObject.SetActive(true);
            }

            var lineWidth = 5f;

            // Bottom line
            lines[0].transform.localPosition = bottom - new Vector3(diff.x / 2, 0, 0);
            lines[0].rectTransform.sizeDelta = new Vector2(diff.x, lineWidth);



            // Left line
            lines[1].transform.localPosition = bottom - new Vector3(0, diff.y / 2, 0);
            lines[1].rectTransform.sizeDelta = new Vector2(lineWidth, diff.y);



            // Top line
            lines[2].transform.localPosition = top + new Vector3(diff.x / 2, 0, 0);
            lines[2].rectTransform.sizeDelta = new Vector2(diff.x, lineWidth);


            // Right line
            lines[3].transform.localPosition = top + new Vector3(0, diff.y / 2, 0);
            lines[3].rectTransform.sizeDelta = new Vector2(lineWidth, diff.y);
        }

        private void SetSelectedCells()
        {
            if (!ShiftPressed)
            {
                foreach (var cell in SelectedCells)
                {
                    cell.SelectedIndicator.SetActive(false);
                }
                SelectedCells.Clear();
            }

            LevelBuilderBrickCell cellToAdd;

            // The grid comes from the level-builder grid instance; null slots are skipped.
            foreach (var cell in BubbleShooter.LevelBuilderGrid.instance.AllCells)
            {
                if (cell == null) continue;

                // Compares cell centres with strict inequalities, so a centre exactly on an edge
                // is left out.
                if (cell.transform.position.x > bottomLeft.x
                    && cell.transform.position.x < topRight.x
                    && cell.transform.position.y > bottomLeft.y)
                {
                    // The Contains check stops a shift-drag from adding a cell twice.
                    if (cell.transform.position.y < topRight.y && !SelectedCells.Contains(cell))
                    {
                        cellToAdd = cell;
                        SelectedCells.Add(cellToAdd);
                        cellToAdd.SelectedIndicator.SetActive(true);
                    }
                }
            }
        }

        public void SelectCell(LevelBuilderBrickCell selectedCell)
        {
            Clicked = true;
            // Read before any clearing. Without Shift, clicking an already selected cell clears
            // everything and selects nothing. Clicking an unselected cell leaves only that cell
            // selected. With Shift, the click toggles just that cell.
            bool wasSelected = SelectedCells.Contains(selectedCell);
            if (!ShiftPressed)
            {
                foreach (var cell in SelectedCells)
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
