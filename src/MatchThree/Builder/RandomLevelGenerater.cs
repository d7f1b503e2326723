using UnityEngine;

namespace MatchThree.Builder
{
    /// <summary>
    /// Fills LevelBuilderObjectives' fields with random objectives that the level can meet: a
    /// colour objective always (so a save never lacks one), over no more kinds than the level's
    /// colours; keys sometimes; the boxes the grid holds, and its ice, now and then.
    /// </summary>
    public class RandomLevelGenerater : MonoBehaviour
    {
        public static RandomLevelGenerater instance;

        void Awake()
        {
            instance = this;
        }

        public void SetRandomObjectives()
        {
            LevelBuilderObjectives objectives = LevelBuilderObjectives.instance;
            int colors = int.Parse(LevelBuilderHandler.instance.ColorsInputField.text);

            int colorTypes = Random.Range(1, Mathf.Min(colors, 3) + 1);
            objectives.CollectColorTypesInput.text = colorTypes.ToString();
            objectives.CollectColorTypesCount.text = (colorTypes * Random.Range(2, 5) * 5).ToString();

            int keyTypes = Random.Range(0, 3);
            objectives.BringDownTypesInput.text = keyTypes.ToString();
            objectives.BringDownTypesCount.text = (keyTypes * Random.Range(1, 3)).ToString();

            int boxes = 0;
            foreach (LevelBuilderCell cell in LevelBuilderHandler.instance.AllCells)
            {
                if (cell.MainType == (int)PlayObject.PlayObjectType.Box)
                    boxes++;
            }
            bool half = Random.Range(0, 2) == 0;
            objectives.DestroyBoxInput.text = (half ? boxes : 0).ToString();
            objectives.DestroyIceToggle.isOn = !half;
        }
    }
}
