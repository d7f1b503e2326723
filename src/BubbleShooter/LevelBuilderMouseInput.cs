/*
 * Turns left-mouse drags in the level builder into a rubber-band box and selects the grid cells
 * inside it. Update maps the cursor to world space and hands presses, drags and releases to
 * helpers that keep the drag's anchor and current corner. ShowLine sorts these into corners and
 * draws four edge images on the canvas. A release queues SetSelectedCells, which tests cell
 * positions against the last box. SelectCell handles single-cell clicks and shares the
 * SelectedCells list and Shift state with the box path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using BrickBreaker;

namespace BubbleShooter
{
	public class LevelBuilderMouseInput : MonoBehaviour
	{
		/// <summary>
		/// The single live instance, set in Awake, so cells can call SelectCell without a
		/// reference.
		/// </summary>
		public static LevelBuilderMouseInput instance;


		public List <LevelBuilderBrickCell> SelectedCells = new List<LevelBuilderBrickCell> ();
		/// <summary>
		/// Edge images in the order top, right, bottom, left, so at least four are needed.
		/// </summary>
		public Image [] lines;

		Vector3 mouseDown;
		Vector3 lastMousePosition;
		Vector3 topRight;
		Vector3 bottomLeft;

		public RectTransform canvas;
		public bool ShiftPressed;
		public static bool Clicked;
		/// <summary>
		/// Frames left before a queued box selection runs; zero means none is queued.
		/// </summary>
		int countFramesDelay;


		void Awake ()
		{
			instance = this;
		}

		/// <summary>
		/// Clicked is raised by SelectCell and makes the next Update skip all mouse handling for
		/// one frame, so a cell click is not also treated as the start of a drag: the click's
		/// outline goes and its queued box is dropped, else the box would clear the cell.
		/// </summary>
		void Update ()
		{
			if (Clicked) {
				Clicked = false;
				foreach (Image item in lines) {
					item.gameObject.SetActive (false);
				}
				countFramesDelay = 0;
				return;
			}
			
			Vector3 mousePosition = Input.mousePosition;
			// ScreenToWorldPoint needs a depth in front of the camera; it is zeroed after so
			// positions compare in the grid's plane.
			mousePosition.z = 10f;
			mousePosition = Camera.main.ScreenToWorldPoint (mousePosition);
			mousePosition.z = 0f;
			if (Input.GetMouseButtonDown (0)) {
				OnMouseDown (mousePosition);
			} else if (Input.GetMouseButton (0)) {
				// The box is redrawn only when the cursor has actually moved.
				if(lastMousePosition != mousePosition){
					OnMouseMoved (mousePosition);
				}
			} else if (Input.GetMouseButtonUp (0)) {
				OnMouseUp (mousePosition);
			}

			ShiftPressed = Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift);



			// A release sets this to 2 and it is decremented in the same Update, so the selection
			// runs on the next frame, after a cell click has had a chance to raise Clicked.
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
			
			foreach (Image s in lines) {
				s.gameObject.SetActive (false);
			}
			countFramesDelay = 2;
		}


		void ShowLine ()
		{
			// Each corner takes its y from one point and its x from the higher or lower of both:
			// press (1,3) and cursor (4,2) give top-right (4,3) and bottom-left (1,2).
			topRight = lastMousePosition.y > mouseDown.y ? lastMousePosition : mouseDown;
			topRight.x = lastMousePosition.x > mouseDown.x ? lastMousePosition.x : mouseDown.x;

			bottomLeft = lastMousePosition.y > mouseDown.y ? mouseDown : lastMousePosition;
			bottomLeft.x = lastMousePosition.x > mouseDown.x ? mouseDown.x : lastMousePosition.x;




			Vector3 startPoint = canvas.InverseTransformPoint (topRight);
			Vector3 endPoint = canvas.InverseTransformPoint (bottomLeft);

			startPoint.z = 0f;
			endPoint.z = 0f;

			// Both components are non-negative because startPoint is the top-right corner.
			Vector3 distances = startPoint - endPoint;

			float lineWidth = 5f;

			foreach (Image s in lines) {
				s.gameObject.SetActive (true);
			}
				
			                                  										//Up
			lines [0].transform.localPosition = startPoint - new Vector3 (distances.x / 2f, 0f, 0f);
			lines [0].rectTransform.sizeDelta = new Vector2 (distances.x, lineWidth);
			                                  
			lines [1].transform.localPosition = startPoint - new Vector3 (0f, distances.y / 2f, 0f);//Right
			lines [1].rectTransform.sizeDelta = new Vector2 (lineWidth, distances.y);

			lines [2].transform.localPosition = endPoint + new Vector3 (distances.x / 2f, 0f, 0f);//Bottom
			lines [2].rectTransform.sizeDelta = new Vector2 (distances.x, lineWidth);

			lines [3].transform.localPosition = endPoint + new Vector3 (0f, distances.y / 2f, 0f);//Left
			lines [3].rectTransform.sizeDelta = new Vector2 (lineWidth, distances.y);
		}

		void SetSelectedCells ()
		{
			// Without Shift the box replaces the selection; with Shift it adds to it.
			if (!ShiftPressed) {
				foreach (LevelBuilderBrickCell s in SelectedCells) {
					s.SelectedIndicator.SetActive (false);
				}
				SelectedCells.Clear ();
			}


			foreach (LevelBuilderBrickCell s in LevelBuilderGrid.instance.AllCells) {
				if(s == null){
					continue;
				}
				// Comparisons are strict, so a cell centred exactly on an edge is left out.
				if (s.transform.position.x < topRight.x) {
					if (s.transform.position.x > bottomLeft.x) {
						if (s.transform.position.y < topRight.y) {
							if (s.transform.position.y > bottomLeft.y) {
								// The check keeps cells from being added twice when Shift extends
								// the selection.
								if (!SelectedCells.Contains (s)) {
									SelectedCells.Add (s);
									s.SelectedIndicator.SetActive (true);
								}
							}
						}
					}
				}
			}
		}

		public void SelectCell (LevelBuilderBrickCell selectedCell)
		{
			Clicked = true;
			// Read before the clear, so a selected cell clicked without Shift ends deselected and
			// the selection empty, while with Shift only that cell toggles.
			bool wasSelected = SelectedCells.Contains (selectedCell);
			if (!ShiftPressed) {
				foreach (LevelBuilderBrickCell s in SelectedCells) {
					s.SelectedIndicator.SetActive (false);
				}
				SelectedCells.Clear ();
			}

			if (!wasSelected) {
				
				SelectedCells.Add (selectedCell);
				selectedCell.SelectedIndicator.SetActive (true);
			} else {
				SelectedCells.Remove (selectedCell);
				selectedCell.SelectedIndicator.SetActive (false);
			}
		}
	}
}
