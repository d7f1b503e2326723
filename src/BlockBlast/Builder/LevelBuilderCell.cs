/*
 * Represents one cell of the level editor grid. Clicking selects it through the shared selection
 * in LevelBuilderInput, and its integer main and sub types decide which sprites it shows. The set
 * methods update the types and redraw at once, which keeps the graphics in step with the data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    public class LevelBuilderCell : MonoBehaviour
    {
        public GameObject SelectedIndicator;

        public Image main;
        public Image front;
        
        public int IndexX;
        public int IndexY;

        public int MainType;
        public int SubType;

        void Start()
        {
            SetGraphics();
        }

        /// <summary>
        /// Without Shift, clears all current selections first; with Shift, the click adds to them.
        /// A cell already selected is not added twice, and Clicked is set only when the selection
        /// grows.
        /// </summary>
        public void OnClick()
        {
            if (LevelBuilderInput.instance.ShiftPressed==false)
            {
                foreach (LevelBuilderCell cell in LevelBuilderInput.instance.SelectedCells)
                {
                    cell.SelectedIndicator.SetActive(false);
                }
                LevelBuilderInput.instance.SelectedCells.Clear();
            }


            if (!LevelBuilderInput.instance.SelectedCells.Contains(this))
            {
                LevelBuilderInput.instance.SelectedCells.Add(this);
                SelectedIndicator.SetActive(true);
                LevelBuilderInput.Clicked = true;
            }
            
        }

        public void SetIndexes(int x,int y)
        {
            IndexX = x;
            IndexY = y;
        }

        public void SetMainType(int type)
        {
            MainType = type;
            // An empty cell (main type 0) cannot hold a sub type.
            if (MainType == 0)
            {
                SubType = 0;
            }
            SetGraphics();
        }

        /// <summary>
        /// Follows the same rule as SetMainType: the sub type stays 0 on an empty cell, whatever
        /// value is passed.
        /// </summary>
        public void SetSubType(int type)
        {
            if (MainType == 0)
            {
                SubType = 0;
            }
            else
            {
                SubType = type;
            }
            SetGraphics();
        }

        /// <summary>
        /// The front image shows only when a sub type is set. Main types 0 and 1 share the empty
        /// sprite but differ in tint, and types 7 to 13 each pick their own sprite. Any other value
        /// keeps the current sprite with a white tint.
        /// </summary>
        public void SetGraphics()
        {
            front.gameObject.SetActive(SubType!=0);
            main.color = Color.white;
            if (MainType==0)
            {
                main.color = new Color(0.5f,0.5f,0.5f,0.2f);
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            if (MainType==1)
            {
                main.color = new Color(0.8f,0.8f,0.8f,1f);
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            if (MainType == 7)
            {
                main.sprite = ReferanceHandler.instance.Box;
            }
            if (MainType == 8)
            {
                main.sprite = ReferanceHandler.instance.IceBlock;
            }
            if (MainType == 9)
            {
                main.sprite = ReferanceHandler.instance.JellyFrame;
            }
            if (MainType == 10)
            {
                main.sprite = ReferanceHandler.instance.Ice;
            }
            if (MainType == 11)
            {
                main.sprite = ReferanceHandler.instance.Lock;
            }

            if (MainType == 12)
            {
                main.sprite = ReferanceHandler.instance.Cloud;
            }
            if (MainType == 13)
            {
                main.sprite = ReferanceHandler.instance.MissionKey[0];
            }
        }
    }
}
