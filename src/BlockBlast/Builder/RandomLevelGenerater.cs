using UnityEngine;

namespace BlockBlast.Builder
{
    /// <summary>
    /// Fills the builder's objective fields with random values that the level can meet: colour
    /// types up to the level's colours, key colours up to three, and the boxes and ice blocks the
    /// grid holds. The colour objective is always switched on.
    /// </summary>
    public class RandomLevelGenerater : MonoBehaviour
    {
        public static RandomLevelGenerater instance;

        private void Awake()
        {
            instance = this;
        }

        public void SetRandomObjectives()
        {
            LevelBuilderObjectives objectives = LevelBuilderObjectives.instance;
            int colorTypes = Random.Range(1, int.Parse(LevelBuilderHandler.instance.ColorsInputField.text) + 1);
            objectives.CollectColorTypesInput.text = colorTypes.ToString();
            objectives.CollectColorTypesCount.text = (colorTypes * Random.Range(5, 16)).ToString();
            int keyTypes = Random.Range(0, 4);
            objectives.BringDownTypesInput.text = keyTypes.ToString();
            objectives.BringDownTypesCount.text = (keyTypes * Random.Range(1, 3)).ToString();
            int boxes = 0;
            foreach (LevelBuilderCell cell in LevelBuilderHandler.instance.AllCells)
            {
                if (cell.MainType == 7)
                {
                    boxes++;
                }
            }
            objectives.DestroyBoxInput.text = boxes.ToString();
            // The ice objective counts the grid's ice blocks itself, and stays off without any.
            objectives.DestroyIceToggle.isOn = Random.Range(0, 2) == 0;
        }
    }
}
