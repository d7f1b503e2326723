using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MatchThree
{
    /// <summary>
    /// One objective of the level in play: what counts for it, how many are left, how many of its
    /// pieces were made.
    /// </summary>
    public class ObjectiveCalculater
    {
        public GameHandler.LevelObjective ObjectiveType;
        public PlayObject.PlayObjectType MainType;
        public PlayObject.PlayObjectColor SubType;
        public int TotalCount;
        public int CurrentCount;
        public int CreatedCount;
        public Text CountText;

        public bool IsCompleted()
        {
            return CurrentCount <= 0;
        }

        /// <summary>
        /// Pieces and keys count by colour too; the other kinds by type alone.
        /// </summary>
        public bool IsFor(PlayObject playObject)
        {
            bool byColor = MainType == PlayObject.PlayObjectType.Normal || MainType == PlayObject.PlayObjectType.MissionKey;
            return playObject.MainType == MainType && (!byColor || playObject.SubType == SubType);
        }

        /// <summary>
        /// Made and not yet taken off the board.
        /// </summary>
        public int OnBoard()
        {
            return CreatedCount - (TotalCount - CurrentCount);
        }
    }

    /// <summary>
    /// The level's objectives, shown in the top bar's slots, counted as pieces go, and asked which
    /// key or box the board should make next.
    /// </summary>
    public class LevelObjectives : MonoBehaviour
    {
        public static LevelObjectives instance;

        public List<Image> ObjectivesImagesUI = new List<Image>();
        public List<Text> ObjectivesTextsUI = new List<Text>();

        public List<ObjectiveCalculater> AnalizedObjectives = new List<ObjectiveCalculater>();

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// A colour or key objective shares its count between its kinds (10 over 3 gives 3 each):
        /// colours from the first, key colours from Key1.
        /// </summary>
        public void Init(List<ObjectiveData> objectives)
        {
            foreach (ObjectiveData data in objectives)
            {
                if (!data.IsOn)
                    continue;
                switch (data.ObjectiveType)
                {
                    case GameHandler.LevelObjective.CollectColor:
                        for (int i = 0; i < data.TotalTypes && i < GameHandler.instance.MaxColor; i++)
                            Add(data.ObjectiveType, PlayObject.PlayObjectType.Normal, PlayObject.PlayObjectColor.Red + i, data.TotalCount / data.TotalTypes);
                        break;
                    case GameHandler.LevelObjective.BringDown:
                        for (int i = 0; i < data.TotalTypes && i < 3; i++)
                            Add(data.ObjectiveType, PlayObject.PlayObjectType.MissionKey, PlayObject.PlayObjectColor.Key1 + i, data.TotalCount / data.TotalTypes);
                        break;
                    case GameHandler.LevelObjective.CollectBox:
                        Add(data.ObjectiveType, PlayObject.PlayObjectType.UnmatchableDestroyFall, PlayObject.PlayObjectColor.None, data.TotalCount);
                        break;
                    case GameHandler.LevelObjective.CollectIce:
                        Add(data.ObjectiveType, PlayObject.PlayObjectType.UnmatchableDestroyStay, PlayObject.PlayObjectColor.None, data.TotalCount);
                        break;
                    case GameHandler.LevelObjective.CollectJelly:
                        Add(data.ObjectiveType, PlayObject.PlayObjectType.TileCollectable, PlayObject.PlayObjectColor.None, data.TotalCount);
                        break;
                }
            }

            // One slot each; the slots left over are hidden.
            for (int i = 0; i < ObjectivesImagesUI.Count; i++)
            {
                ObjectivesImagesUI[i].gameObject.SetActive(i < AnalizedObjectives.Count);
                if (i >= AnalizedObjectives.Count)
                    continue;
                ObjectivesImagesUI[i].sprite = PlayObject.GetSpriteByMainType(AnalizedObjectives[i].MainType, AnalizedObjectives[i].SubType);
                AnalizedObjectives[i].CountText = ObjectivesTextsUI[i];
                ObjectivesTextsUI[i].text = AnalizedObjectives[i].CurrentCount.ToString();
            }
        }

        void Add(GameHandler.LevelObjective type, PlayObject.PlayObjectType mainType, PlayObject.PlayObjectColor subType, int count)
        {
            ObjectiveCalculater objective = new ObjectiveCalculater();
            objective.ObjectiveType = type;
            objective.MainType = mainType;
            objective.SubType = subType;
            objective.TotalCount = count;
            objective.CurrentCount = count;
            AnalizedObjectives.Add(objective);
        }

        public bool DidWin()
        {
            return AnalizedObjectives.All(o => o.IsCompleted());
        }

        public List<ObjectiveCalculater> GetObjectivesKeys()
        {
            return AnalizedObjectives.Where(o => o.MainType == PlayObject.PlayObjectType.MissionKey).ToList();
        }

        /// <summary>
        /// A key or a box objective whose pieces are all gone from the board while more are
        /// needed, or null.
        /// </summary>
        public ObjectiveCalculater GetObjectiveToCreate()
        {
            return AnalizedObjectives.FirstOrDefault(o => (o.MainType == PlayObject.PlayObjectType.MissionKey || o.MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall) &&
                                                          o.OnBoard() <= 0 && o.CreatedCount < o.TotalCount);
        }

        public void OnPlayobjectCreated(PlayObject playObject)
        {
            foreach (ObjectiveCalculater objective in AnalizedObjectives)
            {
                if (objective.IsFor(playObject))
                    objective.CreatedCount++;
            }
        }

        public void OnPlayobjectDestroyed(PlayObject playObject)
        {
            foreach (ObjectiveCalculater objective in AnalizedObjectives)
            {
                if (!objective.IsFor(playObject))
                    continue;
                objective.CurrentCount--;
                if (objective.CountText != null)
                    objective.CountText.text = Mathf.Max(0, objective.CurrentCount).ToString();
            }
        }
    }
}
