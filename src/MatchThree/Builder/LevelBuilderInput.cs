/*
 * Drives box selection of level builder cells with the left mouse button. Update turns the pointer
 * into a world point each frame: a press anchors the box, dragging redraws four Image lines as its
 * outline, and release hides them and starts a short countdown that ends in SetSelectedCells.
 * SelectCell handles clicks on single cells and sets the shared static Clicked flag, which makes
 * Update skip box handling until the button is up. Holding Shift adds to the current selection
 * instead of replacing it.
 */
namespace MatchThree.Builder
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class LevelBuilderInput : MonoBehaviour
    {
        public static LevelBuilderInput instance;

        /// <summary>
        /// Four outline pieces, used by index as top, right, bottom and left.
        /// </summary>
        public Image[] lines;

        /// <summary>
        /// World-space anchor of the drag, set on press.
        /// </summary>
        Vector3 mouseDown;
        Vector3 lastMousePosition;
        /// <summary>
        /// Box corners ordered by ShowLine so topRight holds the larger x and y; SetSelectedCells
        /// reads them after release.
        /// </summary>
        Vector3 topRight, bottomLeft;

        public RectTransform canvas;
        public List<LevelBuilderCell> SelectedCells = new List<LevelBuilderCell>();
        public bool ShiftPressed;

        /// <summary>
        /// Static and shared: raised by SelectCell and held until Update sees the left button
        /// released.
        /// </summary>
        public static bool Clicked;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            // SelectCell sets Clicked, so the mouse handling is skipped until the button is up and a
            // click on a cell does not also start a box: the press's outline goes and a queued box
            // is dropped, else it would clear the cell.
            if (Clicked)
            {
                Clicked = Input.GetMouseButton(0);
                foreach (Image line in lines)
                    line.gameObject.SetActive(false);
                countFramesDelay = 0;
            }
            else
            {
                Vector3 mousePosition = Input.mousePosition;
                // ScreenToWorldPoint takes z as the distance from the camera; z is then zeroed so
                // the box and cell checks are flat and the equality test against lastMousePosition
                // ignores depth.
                mousePosition.z = 10;
                mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
                mousePosition.z = 0;

                if (Input.GetMouseButtonDown(0))
                    OnMouseDown(mousePosition);
                else if (Input.GetMouseButton(0))
                {
                    // Redraws only when the pointer has moved since the last outline.
                    if (lastMousePosition != mousePosition)
                        OnMouseMoved(mousePosition);
                }
                else if (Input.GetMouseButtonUp(0))
                    OnMouseUp(mousePosition);

                ShiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

                // OnMouseUp sets 2 and this same frame takes it to 1, so the box is applied on the
                // following frame; a SelectCell in between resets it to 0 and the box is never
                // applied.
                if (countFramesDelay > 0)
                {
                    countFramesDelay--;
                    if (countFramesDelay == 0)
                        SetSelectedCells();
                }
            }
        }

        void OnMouseDown(Vector3 mousePosition)
        {
            mouseDown = mousePosition;
            // Starts the box at zero size on the anchor and resets lastMousePosition to it.
            OnMouseMoved(mousePosition);
        }
        void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;

            ShowLine();
        }
        void OnMouseUp(Vector3 mousePosition)
        {
            foreach (Image line in lines)
            {
                line.gameObject.SetActive(false);
            }

            countFramesDelay = 2;
        }
        void ShowLine()
        {
            // Each corner takes its y and z from one point and its x from whichever lies further
            // out. A press at (2, 5) dragged to (4, 1) gives topRight (4, 5) and bottomLeft (2,
            // 1).
            topRight = (lastMousePosition.y > mouseDown.y) ? lastMousePosition : mouseDown;
            topRight.x = (lastMousePosition.x > mouseDown.x) ? lastMousePosition.x : mouseDown.x;
            bottomLeft = (lastMousePosition.y > mouseDown.y) ? mouseDown : lastMousePosition;
            bottomLeft.x = (lastMousePosition.x > mouseDown.x) ? mouseDown.x : lastMousePosition.x;

            // The lines are placed by localPosition in canvas space, so they line up only when
            // they are children of canvas.
            Vector3 top = canvas.InverseTransformPoint(topRight);
            Vector3 bottom = canvas.InverseTransformPoint(bottomLeft);

            top.z = 0;
            bottom.z = 0;

            Vector3 boxSize = top - bottom;

            foreach (Image line in lines)
            {
                line.gameObject.SetActive(true);
            }

            // Each line is centred on the midpoint of its side, its long side sized to the box and
            // its short side 5 units thick.
            float thickness = 5f;

            //Top
            lines[0].transform.localPosition = top - new Vector3(boxSize.x / 2, 0, 0);
            lines[0].rectTransform.sizeDelta = new Vector2(boxSize.x, thickness);

            //Right
            lines[1].transform.localPosition = top - new Vector3(0, boxSize.y / 2, 0);
            lines[1].rectTransform.sizeDelta = new Vector2(thickness, boxSize.y);

            //Bottom
            lines[2].transform.localPosition = bottom + new Vector3(boxSize.x / 2, 0, 0);
            lines[2].rectTransform.sizeDelta = new Vector2(boxSize.x, thickness);

            //Left
            lines[3].transform.localPosition = bottom + new Vector3(0, boxSize.y / 2, 0);
            lines[3].rectTransform.sizeDelta = new Vector2(thickness, boxSize.y);
        }

        int countFramesDelay = 0;
        /// <summary>
        /// Without Shift the old selection is cleared first; with Shift the box only adds. A cell
        /// counts when its world position lies strictly inside the box, so a cell on an edge is
        /// left out; null cells and cells already selected are skipped.
        /// </summary>
        void SetSelectedCells()
        {
            if (!ShiftPressed)
            {
                foreach (LevelBuilderCell selected in SelectedCells)
                    selected.SelectedIndicator.SetActive(false);
                SelectedCells.Clear();
            }

            foreach (var cell in LevelBuilderHandler.instance.AllCells)
            {
                if (cell == null)
                    continue;

                if (cell.transform.position.x < topRight.x && cell.transform.position.x > bottomLeft.x &&
                              cell.transform.position.y < topRight.y && cell.transform.position.y > bottomLeft.y)
                {
                    if (!SelectedCells.Contains(cell))
                    {
                        SelectedCells.Add(cell);
                        cell.SelectedIndicator.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Without Shift the selection is cleared before the check, so a plain click always leaves
        /// just this cell selected; with Shift a click toggles the cell in or out.
        /// </summary>
        public void SelectCell(LevelBuilderCell selectedCell)
        {
            Clicked = true;

            if (!ShiftPressed)
            {
                foreach (LevelBuilderCell selected in SelectedCells)
                    selected.SelectedIndicator.SetActive(false);
                SelectedCells.Clear();
            }

            if (!SelectedCells.Contains(selectedCell))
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
