/*
 * One square of the level builder grid, holding its grid indexes, a main block type and a sub
 * type. A click adds it to LevelBuilderInput's shared selection, clearing the earlier selection
 * unless shift is held. The setters redraw the cell after each change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrickShooter.Builder
{
	public class LevelBuilderCell : MonoBehaviour
	{
		public GameObject SelectedIndicator;
		public Image main;
		public Image front;

		public int IndexX;
		public int IndexY;

		public Block.BlockType MainType;
		public int SubType;

		public Sprite EditorEmpty;

		void Start ()
		{
			SetGraphics ();
		}

		public void OnClick ()
		{
			if (!LevelBuilderInput.instance.ShiftPressed) {
				foreach (LevelBuilderCell tmp in LevelBuilderInput.instance.SelectedCells) {
					tmp.SelectedIndicator.SetActive (false);
				}

				LevelBuilderInput.instance.SelectedCells.Clear ();
			}

			if (!LevelBuilderInput.instance.SelectedCells.Contains (this)) {
				LevelBuilderInput.instance.SelectedCells.Add (this);
				SelectedIndicator.SetActive (true);
				// Clicked makes LevelBuilderInput skip its next frame, so the click isn't also
				// read as a box selection.
				LevelBuilderInput.Clicked = true;
			}
		}

		public void SetIndexes (int x, int y)
		{
			IndexX = x;
			IndexY = y;
		}

		public void SetMainType (Block.BlockType type)
		{
			MainType = type;
			if (MainType == Block.BlockType.Non) {
				SubType = 0;
			}
			SetGraphics ();
		}

		public void SetSubType (int type)
		{
			if (MainType == Block.BlockType.Non) {
				SubType = 0;
			} else {
				SubType = type;
			}
			SetGraphics ();
		}

		public void SetGraphics ()
		{
			// The front overlay shows only for a non-zero sub type, which the setters keep at 0
			// for empty cells.
			front.gameObject.SetActive ((SubType == 0) ? false : true);

			main.color = Color.white;

			if (MainType == Block.BlockType.Non) {
				main.color = new Color (0.5f, 0.5f, 0.5f, 0.2f);
				main.sprite = EditorEmpty;
			} else {
				main.sprite = BrickShooterAssets.instance.GetSprite (MainType);
			}
		}
	}
}
