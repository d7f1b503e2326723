/*
 * Box selection for the level builder grid. Each frame the mouse is turned into a world point. A
 * press fixes one corner, dragging moves the other and redraws a four-bar outline on the canvas,
 * and a release hides the outline and queues the selection. The queued step adds every cell whose
 * centre lies strictly inside the box, after clearing the old selection unless shift is held.
 * SelectedCells is shared with the cells and LevelBuilderHandler. The static Clicked flag, set by
 * cell clicks, suspends one frame of this handling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BrickShooter.Builder
{
	public class LevelBuilderInput : MonoBehaviour
	{
		public static LevelBuilderInput instance;

		public UnityEngine.UI.Image[] lines;

		public List<LevelBuilderCell> SelectedCells = new List<LevelBuilderCell> ();

		Vector3 mouseDown;
		Vector3 lastMousePosition;

		Vector3 topRight;
		Vector3 bottomLeft;
		public RectTransform canvas;
		public bool ShiftPressed;

		public static bool Clicked;

		int countFramesDelay;

		void Awake ()
		{
			instance = this;
		}

		void Update ()
		{
			// Skips one frame after a cell click so that click doesn't also start or end a drag:
			// the press's outline goes and its queued box is dropped, else it would clear the cell.
			if (Clicked) {
				Clicked = false;
				foreach (Image tmpLine in lines) {
					tmpLine.gameObject.SetActive (false);
				}
				countFramesDelay = 0;
				return;
			}

			Vector3 mousePosition = Input.mousePosition;
			// ScreenToWorldPoint needs a depth, so a point 10 units in front of the camera is
			// used, then z is flattened to 0.
			mousePosition.z = 10;
			mousePosition = Camera.main.ScreenToWorldPoint (mousePosition);
			mousePosition.z = 0;

			if (Input.GetMouseButtonDown (0)) {
				OnMouseDown (mousePosition);
			} else if (Input.GetMouseButton (0)) {
				if (lastMousePosition != mousePosition) {
					OnMouseMoved (mousePosition);
				}
			} else if (Input.GetMouseButtonUp (0)) {
				OnMouseUp (mousePosition);
			}

			// ShiftPressed is refreshed after the mouse handling and is read by the cells and by
			// SetSelectedCells.
			ShiftPressed = Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift);

			// A release sets the delay to 2 and this block lowers it to 1 in that same frame, so
			// the selection runs on the next frame.
			if (countFramesDelay > 0) {
				countFramesDelay--;
				if (countFramesDelay == 0) {
					SetSelectedCells ();
				}
			}
		}

		void OnMouseDown (Vector3 mousePosition)
		{
			mouseDown = mousePosition;
			OnMouseMoved (mousePosition);
		}

		void OnMouseMoved (Vector3 mousePosition)
		{
			lastMousePosition = mousePosition;
			ShowLine ();
		}

		void OnMouseUp (Vector3 mousePosition)
		{
			foreach (Image tmpLine in lines) {
				tmpLine.gameObject.SetActive (false);
			}
			countFramesDelay = 2;
		}

		void ShowLine ()
		{
			// topRight gets the larger x and y of the two corners, bottomLeft the smaller; both
			// are in world space.
			topRight = (lastMousePosition.y > mouseDown.y) ? lastMousePosition : mouseDown;
			topRight.x = (lastMousePosition.x > mouseDown.x) ? lastMousePosition.x : mouseDown.x;

			bottomLeft = (lastMousePosition.y > mouseDown.y) ? mouseDown : lastMousePosition;
			bottomLeft.x = (lastMousePosition.x > mouseDown.x) ? mouseDown.x : lastMousePosition.x;

			Vector3 topRightInCanvas = canvas.InverseTransformPoint (topRight);
			Vector3 bottomLeftInCanvas = canvas.InverseTransformPoint (bottomLeft);

			topRightInCanvas.z = 0f;
			bottomLeftInCanvas.z = 0f;

			// Never negative: topRight holds the larger corner.
			Vector3 sizeInCanvas = topRightInCanvas - bottomLeftInCanvas;

			foreach (Image tmpLine in lines) {
				tmpLine.gameObject.SetActive (true);
			}

			{
				float barThisckness = 5f;
				lines [0].transform.localPosition = topRightInCanvas - new Vector3 (sizeInCanvas.x / 2, 0f, 0f);
				lines [0].rectTransform.sizeDelta = new Vector2 (sizeInCanvas.x, barThisckness);
				lines [1].transform.localPosition = topRightInCanvas - new Vector3 (0, sizeInCanvas.y / 2, 0f);
				lines [1].rectTransform.sizeDelta = new Vector2 (barThisckness, sizeInCanvas.y);
				lines [2].transform.localPosition = bottomLeftInCanvas + new Vector3 (sizeInCanvas.x / 2, 0f, 0f);
				lines [2].rectTransform.sizeDelta = new Vector2 (sizeInCanvas.x, barThisckness);
				lines [3].transform.localPosition = bottomLeftInCanvas + new Vector3 (0, sizeInCanvas.y / 2, 0f);
				lines [3].rectTransform.sizeDelta = new Vector2 (barThisckness, sizeInCanvas.y);
			}
		}

		void SetSelectedCells ()
		{
			if (!ShiftPressed) {
				foreach (LevelBuilderCell tmp in SelectedCells) {
					tmp.SelectedIndicator.SetActive (false);
				}

				SelectedCells.Clear ();
			}

			// Uses the world-space corners from the last ShowLine. The strict comparisons leave
			// out cells whose centre lies exactly on the box edge.
			foreach (LevelBuilderCell tmpCell in LevelBuilderHandler.instance.AllCells) {
				if (tmpCell == null) {
					continue;
				}

				if (tmpCell.transform.position.x >= topRight.x) {
					continue;
				}
				if (tmpCell.transform.position.x <= bottomLeft.x) {
					continue;
				}
				if (tmpCell.transform.position.y >= topRight.y) {
					continue;
				}
				if (tmpCell.transform.position.y <= bottomLeft.y) {
					continue;
				}

				// Already-selected cells are skipped, so a shift drag never adds duplicates.
				if (SelectedCells.Contains (tmpCell)) {
					continue;
				}

				SelectedCells.Add (tmpCell);
				tmpCell.SelectedIndicator.SetActive (true);
			}
		}

		public void SelectCell (LevelBuilderCell selectedCell)
		{
			Clicked = true;
			if (!ShiftPressed) {
				foreach (LevelBuilderCell tmp in SelectedCells) {
					tmp.SelectedIndicator.SetActive (false);
				}

				SelectedCells.Clear ();
			}

			// Without shift the list was just cleared, so the cell becomes the only selection;
			// with shift, an already selected cell is toggled off.
			if (!SelectedCells.Contains (selectedCell)) {
				SelectedCells.Add (selectedCell);
				selectedCell.SelectedIndicator.SetActive (true);
			} else {
				SelectedCells.Remove (selectedCell);
				selectedCell.SelectedIndicator.SetActive (false);
			}
		}
	}
}
