/*
 * Represents one cell of the level editor grid: its grid position, its main type and sub type
 * (stored as PlayObject.PlayObjectType integers), and the images that show them. A click updates
 * the shared selection list in LevelBuilderInput; holding shift adds to the selection instead of
 * replacing it. LevelBuilderHandler applies type changes to every selected cell through
 * SetMainType and SetSubType, and both methods redraw the cell through SetGraphics.
 */
using System;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace MatchThree.Builder {
public class LevelBuilderCell : MonoBehaviour
{
	public GameObject SelectedIndicator;
	public Image main;
	public Image front;

	public int IndexX;
	public int IndexY;

	public int MainType;

	/// <summary>
	/// Zero means no overlay. SubType is forced to zero while MainType is None.
	/// </summary>
	public int SubType;

	// Use this for initialization
	void Start ()
	{
	    SetGraphics();
	}

      public void OnClick()
      {
            // Without shift, the indicators of the previous selection are hidden and the list is
            // emptied first, so the click selects only this cell.
            if(LevelBuilderInput.instance.ShiftPressed == false)
            {
                  foreach (var cell in LevelBuilderInput.instance.SelectedCells)
                  {
                        cell.SelectedIndicator.SetActive(false);
                  }
                  LevelBuilderInput.instance.SelectedCells.Clear();
            }
            // Shift-clicking a cell that is already selected leaves it selected and does not set
            // Clicked, so there is no toggling off.
            if(LevelBuilderInput.instance.SelectedCells.Contains(this) == false)
            {
                  LevelBuilderInput.instance.SelectedCells.Add(this);
                  SelectedIndicator.SetActive(true);


			LevelBuilderInput.Clicked = true;
            }

      }

      public void SetIndexes(int x, int y)
      {
            IndexX = x;
            IndexY = y;
      }

      public void SetMainType(int type)
      {
            MainType = type;
            if (MainType == (int)PlayObject.PlayObjectType.None)
                  SubType = 0;
            SetGraphics();
      }

	public void SetSubType(int type)
	{
	    if (MainType == (int)PlayObject.PlayObjectType.None)
		{
		    SubType = 0;
		}
	    else
	    {
	        SubType = type;
	    }

	    SetGraphics();
	}

      public void SetGraphics()
      {
            // The front overlay shows only when SubType is nonzero.
            front.gameObject.SetActive(SubType != 0);
            // Reset to white on every call so that the tint used for None or Static does not carry
            // over to other types.
            main.color = Color.white;
            if (MainType == (int)PlayObject.PlayObjectType.None)
            {
                  main.color = new Color(0.5f, 0.5f, 0.5f, 0.2f);
                  main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            if(MainType == (int)PlayObject.PlayObjectType.Static)
            {
                  main.color = new Color(0.8f, 0.8f, 0.8f, 1f);
                  main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            // A type that matches none of these checks keeps whatever sprite the cell had before.
            if (MainType == (int)PlayObject.PlayObjectType.Box)
			{
                  main.sprite = ReferanceHandler.instance.Box;
			}
		    if (MainType == (int)PlayObject.PlayObjectType.IceBlock)
		    {
                  main.sprite = ReferanceHandler.instance.IceBlock;
		    }
		    if (MainType == (int)PlayObject.PlayObjectType.DoubleLayer)
		    {
                  main.sprite =ReferanceHandler.instance.JellyFrame;
		    }
		    if (MainType == (int)PlayObject.PlayObjectType.FrozenBubble)
		    {
                  main.sprite =ReferanceHandler.instance.Ice;
		    }
		    if (MainType == (int)PlayObject.PlayObjectType.Lock)
		    {
                  main.sprite = ReferanceHandler.instance.Lock;
		    }
             if(MainType == (int)PlayObject.PlayObjectType.Cloud)
            {
                  main.sprite = ReferanceHandler.instance.Cloud;
            }

            if(MainType == (int) PlayObject.PlayObjectType.Money)
            {
                  // Money cells are shown with the first MissionKey sprite.
                  main.sprite = ReferanceHandler.instance.MissionKey[0];
            }
        }
	}
}
