namespace MatchThree.Builder
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Maps the editor form fields to ObjectiveData entries, keeping one entry per objective type.
    /// </summary>
    public class LevelBuilderObjectives : MonoBehaviour
    {
        public static LevelBuilderObjectives instance;

        public InputField BringDownTypesInput, BringDownTypesCount;
        public InputField CollectColorTypesInput, CollectColorTypesCount;
        public Toggle DestroyIceToggle;
        public InputField DestroyBoxInput;

        public List<ObjectiveData> ObjectivesDataList = new List<ObjectiveData>();

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// int.Parse throws on empty or non-numeric text, so every numeric field must hold an
        /// integer. Fields are parsed in order, so a bad field stops the sync partway.
        /// </summary>
        public void SyncFromUi()
        {
            int bringDownTypes = int.Parse(BringDownTypesInput.text);
            int bringDownCount = int.Parse(BringDownTypesCount.text);
            ObjectiveData data1 = null;
            // The first entry of the type is reused; one is appended only if none exists.
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.BringDown)
                {
                    data1 = ObjectivesDataList[i];
                    break;
                }
            }
            if (data1 == null)
            {
                data1 = new ObjectiveData();
                ObjectivesDataList.Add(data1);
            }
            data1.ObjectiveType = GameHandler.LevelObjective.BringDown;
            data1.TotalTypes = bringDownTypes;
            data1.TotalCount = bringDownCount;
            // The typed values are stored even when the objective is off. Both must be positive to
            // switch it on.
            data1.IsOn = bringDownTypes > 0 && bringDownCount > 0;

            int collectTypes = int.Parse(CollectColorTypesInput.text);
            int collectCounts = int.Parse(CollectColorTypesCount.text);
            ObjectiveData data2 = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectColor)
                {
                    data2 = ObjectivesDataList[i];
                    break;
                }
            }
            if (data2 == null)
            {
                data2 = new ObjectiveData();
                ObjectivesDataList.Add(data2);
            }
            data2.ObjectiveType = GameHandler.LevelObjective.CollectColor;
            data2.TotalTypes = collectTypes;
            data2.TotalCount = collectCounts;
            data2.IsOn = collectTypes > 0 && collectCounts > 0;

            ObjectiveData data3 = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectIce)
                {
                    data3 = ObjectivesDataList[i];
                    break;
                }
            }
            if (data3 == null)
            {
                data3 = new ObjectiveData();
                ObjectivesDataList.Add(data3);
            }
            data3.ObjectiveType = GameHandler.LevelObjective.CollectIce;
            data3.IsOn = DestroyIceToggle.isOn;
            // Reset first so switching the toggle off does not keep an old count.
            data3.TotalCount = 0;
            if (data3.IsOn)
            {
                // The ice count comes from the grid, not from a field. It is every cell whose
                // MainType is 8.
                int countIceCells = 0;
                for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
                {
                    if (LevelBuilderHandler.instance.AllCells[i].MainType == 8)//Ice
                        countIceCells++;
                }
                data3.TotalCount = countIceCells;
            }
            // A ticked toggle with no ice cells on the grid still leaves the objective off.
            data3.IsOn = data3.IsOn && data3.TotalCount > 0;

            int boxCounts = int.Parse(DestroyBoxInput.text);
            ObjectiveData data4 = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectBox)
                {
                    data4 = ObjectivesDataList[i];
                    break;
                }
            }
            if (data4 == null)
            {
                data4 = new ObjectiveData();
                ObjectivesDataList.Add(data4);
            }
            data4.ObjectiveType = GameHandler.LevelObjective.CollectBox;
            data4.TotalCount = boxCounts;
            data4.IsOn = boxCounts > 0;


            // Jelly has no form control. It is on whenever the grid has any cell with MainType 9,
            // and its count is the number of such cells.
            ObjectiveData data5 = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectJelly)
                {
                    data5 = ObjectivesDataList[i];
                    break;
                }
            }
            if (data5 == null)
            {
                data5 = new ObjectiveData();
                ObjectivesDataList.Add(data5);
            }
            data5.ObjectiveType = GameHandler.LevelObjective.CollectJelly;
            data5.TotalCount = 0;
            for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
            {
                if (LevelBuilderHandler.instance.AllCells[i].MainType == 9)//Jelly
                    data5.TotalCount++;
            }
            data5.IsOn = data5.TotalCount > 0;
        }

        /// <summary>
        /// Jelly is not written back. Ice restores only the toggle, and types missing from the list
        /// leave their fields unchanged.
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
