/*
 * Keeps the level builder's objective settings in ObjectivesDataList, using the first entry of
 * each objective type and creating it if absent. SyncFromUi reads the input fields and the toggle
 * into those entries and counts ice and jelly cells among LevelBuilderHandler's cells, so cells
 * must be placed before it runs; SyncUiFromList writes the entries back to the fields. Each
 * objective is switched on only when its numbers are above zero.
 */
namespace MatchThree.Builder
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class LevelBuilderObjectives : MonoBehaviour
    {
        public static LevelBuilderObjectives instance;

        public InputField BringDownTypesInput, BringDownTypesCount;
        public InputField CollectColorTypesInput, CollectColorTypesCount;
        public Toggle DestroyIceToggle;
        public InputField DestroyBoxInput;

        /// <summary>
        /// Starting empty, the first SyncFromUi appends entries for BringDown, CollectColor,
        /// CollectIce, CollectBox and CollectJelly in that order.
        /// </summary>
        public List<ObjectiveData> ObjectivesDataList = new List<ObjectiveData>();

        void Awake()
        {
            instance = this;
        }

        public void SyncFromUi()
        {
            // int.Parse throws on empty or non-numeric text; both bring-down fields are read
            // before any entry changes, while a bad field further down leaves the entries above it
            // already updated.
            int bringDownTypes = int.Parse(BringDownTypesInput.text);
            int bringDownCount = int.Parse(BringDownTypesCount.text);
            ObjectiveData bringDownData = null;
            // Finds the first BringDown entry, or adds one below, so repeated syncs reuse the same
            // entry.
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.BringDown)
                {
                    bringDownData = ObjectivesDataList[i];
                    break;
                }
            }
            if (bringDownData == null)
            {
                bringDownData = new ObjectiveData();
                ObjectivesDataList.Add(bringDownData);
            }
            bringDownData.ObjectiveType = GameHandler.LevelObjective.BringDown;
            bringDownData.TotalTypes = bringDownTypes;
            bringDownData.TotalCount = bringDownCount;
            // On only when both numbers are positive: 2 types with a count of 0 stays off but
            // keeps its numbers.
            bringDownData.IsOn = bringDownTypes > 0 && bringDownCount > 0;

            int collectTypes = int.Parse(CollectColorTypesInput.text);
            int collectCounts = int.Parse(CollectColorTypesCount.text);
            ObjectiveData colorData = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectColor)
                {
                    colorData = ObjectivesDataList[i];
                    break;
                }
            }
            if (colorData == null)
            {
                colorData = new ObjectiveData();
                ObjectivesDataList.Add(colorData);
            }
            colorData.ObjectiveType = GameHandler.LevelObjective.CollectColor;
            colorData.TotalTypes = collectTypes;
            colorData.TotalCount = collectCounts;
            // Same rule as bring-down: types and count must both be above zero.
            colorData.IsOn = collectTypes > 0 && collectCounts > 0;

            ObjectiveData iceData = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectIce)
                {
                    iceData = ObjectivesDataList[i];
                    break;
                }
            }
            if (iceData == null)
            {
                iceData = new ObjectiveData();
                ObjectivesDataList.Add(iceData);
            }
            iceData.ObjectiveType = GameHandler.LevelObjective.CollectIce;
            iceData.IsOn = DestroyIceToggle.isOn;
            // The count is reset and recounted only while the toggle is on, so switching it off
            // stores 0 ice.
            iceData.TotalCount = 0;
            if (iceData.IsOn)
            {
                int countIceCells = 0;
                for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
                {
                    // Counts every builder cell whose MainType equals the IceBlock value.
                    if (LevelBuilderHandler.instance.AllCells[i].MainType == (int)PlayObject.PlayObjectType.IceBlock)//Ice
                        countIceCells++;
                }
                iceData.TotalCount = countIceCells;
            }
            // A ticked toggle with no ice cells still ends off; with 3 ice cells it ends on with a
            // count of 3.
            iceData.IsOn = iceData.IsOn && iceData.TotalCount > 0;

            int boxCounts = int.Parse(DestroyBoxInput.text);
            ObjectiveData boxData = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectBox)
                {
                    boxData = ObjectivesDataList[i];
                    break;
                }
            }
            if (boxData == null)
            {
                boxData = new ObjectiveData();
                ObjectivesDataList.Add(boxData);
            }
            boxData.ObjectiveType = GameHandler.LevelObjective.CollectBox;
            boxData.TotalCount = boxCounts;
            // The box goal has no types field; any positive count turns it on.
            boxData.IsOn = boxCounts > 0;


            // Jelly has no UI control: its count comes from the DoubleLayer cells alone, and it is
            // on whenever at least one exists.
            ObjectiveData jellyData = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectJelly)
                {
                    jellyData = ObjectivesDataList[i];
                    break;
                }
            }
            if (jellyData == null)
            {
                jellyData = new ObjectiveData();
                ObjectivesDataList.Add(jellyData);
            }
            jellyData.ObjectiveType = GameHandler.LevelObjective.CollectJelly;
            jellyData.TotalCount = 0;
            for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
            {
                if (LevelBuilderHandler.instance.AllCells[i].MainType == (int)PlayObject.PlayObjectType.DoubleLayer)//Jelly
                    jellyData.TotalCount++;
            }
            jellyData.IsOn = jellyData.TotalCount > 0;
        }

        /// <summary>
        /// Every entry is visited, so if a type appears twice the later entry's values end up in
        /// the fields, and a type with no entry leaves its fields as they were. The jelly entry has
        /// no field to fill, and the ice toggle takes IsOn rather than a count.
        /// </summary>
        public void SyncUiFromList()
        {
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.BringDown)
                {
                    BringDownTypesInput.text = ObjectivesDataList[i].TotalTypes.ToString();
                    BringDownTypesCount.text = ObjectivesDataList[i].TotalCount.ToString();
                }

                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectColor)
                {
                    CollectColorTypesInput.text = ObjectivesDataList[i].TotalTypes.ToString();
                    CollectColorTypesCount.text = ObjectivesDataList[i].TotalCount.ToString();
                }

                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectIce)
                    DestroyIceToggle.isOn = ObjectivesDataList[i].IsOn;

                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectBox)
                    DestroyBoxInput.text = ObjectivesDataList[i].TotalCount.ToString();
            }
        }
    }
}
