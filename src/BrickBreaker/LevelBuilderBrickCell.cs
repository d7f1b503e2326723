/*
 * A level-editor grid cell that stores its grid coordinates and a main and sub type, and redraws
 * its two images to match. The setters keep SubType at 0 whenever MainType is 0, and each one
 * calls SetGraphics.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrickBreaker
{
    public class LevelBuilderBrickCell : MonoBehaviour
    {
        public GameObject SelectedIndicator;
        public Image main;
        public Image front;

        public int IndexX;
        public int IndexY;

        public int MainType;
        public int SubType;

        public void SetIndexes(int x, int y)
        {
            IndexX = x;
            IndexY = y;
        }

        public void SetMainType(int type)
        {
            MainType = type;
            // Clearing to main type 0 also clears the sub type, so an empty cell never keeps an
            // overlay.
            if (MainType == 0) SubType = 0;
            SetGraphics();
        }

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

        private void SetGraphics()
        {
            // The front overlay is shown for any nonzero sub type. Values other than 1 and 2 leave
            // its previous sprite in place.
            front.gameObject.SetActive(SubType != 0);
            if (SubType == 1) front.sprite = ReferanceHandler.instance.BallQuestion;
            if (SubType == 2) front.sprite = ReferanceHandler.instance.BallCream;

            // Colour is reset to white on each redraw, so only empty cells stay gray.
            main.color = Color.white;

            if (MainType == 0)
            {
                main.color = Color.gray;
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            // Main types 1 to 6 map to Balls[1] to Balls[6], as in the game; other values outside 0
            // to 9 keep the previous sprite.
            if (MainType < 7 && MainType > 0) main.sprite = ReferanceHandler.instance.Balls[MainType];
            if (MainType == 7) main.sprite = ReferanceHandler.instance.BallBlock;
            if (MainType == 8) main.sprite = ReferanceHandler.instance.BallIce;
            if (MainType == 9) main.sprite = ReferanceHandler.instance.BallSpike;
        }
    }
}
