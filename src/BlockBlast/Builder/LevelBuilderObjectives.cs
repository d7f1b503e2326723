/*
 * Keeps ObjectivesDataList in step with the level builder's objective controls. SyncFromUi reads
 * the input fields and toggle for five objective types: BringDown, CollectColor, CollectIce,
 * CollectBox and CollectJelly. For each type it takes the first list entry of that type or appends
 * a new one, then writes its totals and IsOn. The ice and jelly totals are counted from
 * LevelBuilderHandler.instance.AllCells, as cells whose MainType is 8 and 9. SyncUiFromList copies
 * entries back to the controls for four of these types; jelly has no control.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    public class LevelBuilderObjectives : MonoBehaviour
    {
        public static LevelBuilderObjectives instance;
        /// <summary>
        /// SyncFromUi reuses the first entry of each type it manages, so repeated syncs do not add
        /// more entries for those types.
        /// </summary>
        public List<ObjectiveData> ObjectivesDataList = new List<ObjectiveData>();
        public InputField BringDownTypesInput;
        public InputField BringDownTypesCount;
        public InputField CollectColorTypesInput;
        public InputField CollectColorTypesCount;
        public Toggle DestroyIceToggle;
        public InputField DestroyBoxInput;

        private void Awake()
        {
            instance = this;
        }

        public void SyncFromUi()
        {
            // int.Parse throws on empty or non-numeric text; the exception ends the method, so
            // objectives handled before the failing field keep their new values and later ones are
            // not updated.
            int bdObjectiveTypes = int.Parse(BringDownTypesInput.text);
            int bdObjectiveCount = int.Parse(BringDownTypesCount.text);
            ObjectiveData bdObject = null;
            // Finds the first BringDown entry; the break stops at it even if more follow.
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.BringDown)
                {
                    bdObject = ObjectivesDataList[i];
                    break;
                }
            }
            // With no BringDown entry yet, a new one is appended so later syncs find it.
            if (bdObject == null)
            {
                bdObject = new ObjectiveData();
                ObjectivesDataList.Add(bdObject);
            }
            bdObject.ObjectiveType = GameHandler.LevelObjective.BringDown;
            bdObject.TotalTypes = bdObjectiveTypes;
            bdObject.TotalCount = bdObjectiveCount;
            // Both numbers are stored as typed, but the objective is on only when both are
            // positive; for example, types 2 with count 0 is stored yet off.
            bdObject.IsOn = bdObjectiveTypes > 0 && bdObjectiveCount > 0;

            int cObjectiveTypes = int.Parse(CollectColorTypesInput.text);
            int cObjectiveCount = int.Parse(CollectColorTypesCount.text);
            ObjectiveData cObject = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectColor)
                {
                    cObject = ObjectivesDataList[i];
                    break;
                }
            }
            if (cObject == null)
            {
                cObject = new ObjectiveData();
                ObjectivesDataList.Add(cObject);
            }
            cObject.ObjectiveType = GameHandler.LevelObjective.CollectColor;
            cObject.TotalTypes = cObjectiveTypes;
            cObject.TotalCount = cObjectiveCount;
            // Same rule as BringDown: CollectColor is on only when both its types and count are
            // positive.
            cObject.IsOn = cObjectiveTypes > 0 && cObjectiveCount > 0;

            ObjectiveData iceObject = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectIce)
                {
                    iceObject = ObjectivesDataList[i];
                    break;
                }
            }
            if (iceObject == null)
            {
                iceObject = new ObjectiveData();
                ObjectivesDataList.Add(iceObject);
            }
            iceObject.ObjectiveType = GameHandler.LevelObjective.CollectIce;
            // The toggle only allows the objective; its count is never typed but taken from the
            // cells below, and it stays 0 when the toggle is off.
            iceObject.IsOn = DestroyIceToggle.isOn;
            iceObject.TotalCount = 0;
            if (iceObject.IsOn)
            {
                int count = 0;
                for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
                {
                    if (LevelBuilderHandler.instance.AllCells[i].MainType == 8)
                    {
                        count++;
                    }
                }
                iceObject.TotalCount = count;
            }
            // Turned off again when the toggle is on but no cell matched, so a level with no such
            // cells gets IsOn false and TotalCount 0.
            iceObject.IsOn = iceObject.IsOn && iceObject.TotalCount > 0;

            int bcObjectiveCount = int.Parse(DestroyBoxInput.text);
            ObjectiveData bcObject = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectBox)
                {
                    bcObject = ObjectivesDataList[i];
                    break;
                }
            }
            if (bcObject == null)
            {
                bcObject = new ObjectiveData();
                ObjectivesDataList.Add(bcObject);
            }
            bcObject.ObjectiveType = GameHandler.LevelObjective.CollectBox;
            bcObject.TotalCount = bcObjectiveCount;
            // A box count of 0 or less turns this objective off.
            bcObject.IsOn = bcObjectiveCount > 0;

            ObjectiveData jellyObject = null;
            for (int i = 0; i < ObjectivesDataList.Count; i++)
            {
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectJelly)
                {
                    jellyObject = ObjectivesDataList[i];
                    break;
                }
            }
            if (jellyObject == null)
            {
                jellyObject = new ObjectiveData();
                ObjectivesDataList.Add(jellyObject);
            }
            jellyObject.ObjectiveType = GameHandler.LevelObjective.CollectJelly;
            // Jelly has no control; its total is reset and recounted from the cells on every sync,
            // and the objective is on whenever at least one cell matches.
            jellyObject.TotalCount = 0;
            for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
            {
                if (LevelBuilderHandler.instance.AllCells[i].MainType == 9)
                {
                    jellyObject.TotalCount++;
                }
            }
            jellyObject.IsOn = jellyObject.TotalCount > 0;
        }

        public void SyncUiFromList()
        {
            // If the list holds several entries of one type, each overwrites the controls in turn,
            // so the last one shown wins.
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
                {
                    // Only the toggle is restored for ice; its count is recomputed from the cells
                    // on the next SyncFromUi.
                    DestroyIceToggle.isOn = ObjectivesDataList[i].IsOn;

                }
                if (ObjectivesDataList[i].ObjectiveType == GameHandler.LevelObjective.CollectBox)
                {
                    DestroyBoxInput.text = ObjectivesDataList[i].TotalCount.ToString();
                }
            }
        }
    }
}
