/*
 * Expands a level's objective settings into per-colour or per-type trackers, shows them in up to
 * four UI slots, and updates them as play objects are created and destroyed. Init must run first:
 * CreateAnalizedObjectives builds AnalizedObjectives from GetAnalyzedObjectiveDataList, then
 * InitUI binds each tracker's events to its slot. During play, OnPlayobjectCreated advances the
 * creation index and the live-key tally that GetObjectiveObjectToCreate uses to decide when to
 * offer a key or box. OnPlayobjectDestroyed returns the UI position of the tracker the destroyed
 * object counted toward. DidWin is true once every tracker is at zero or below.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
namespace BlockBlast {
[Serializable]
public class ObjectiveCalculater {
    public Sprite ObjectiveSprite;
    public GameHandler.LevelObjective ObjectiveType;
    public PlayObject.PlayObjectType MainType;
    public PlayObject.PlayObjectColor SubType;
    public int TotalCount;
    public int CurrentCount;
    public int CreatedCount;
    public int UIIndex;
    public Vector3 ObjectivePos;
    public event Action<int> OnCountChanged;
    public event Action OnCountCompleted;
    /// <summary>
    /// Requires MainType, SubType and TotalCount to be set first. It resets CurrentCount to
    /// TotalCount and raises OnCountChanged, but when called from CreateAnalizedObjectives no
    /// handler is attached yet.
    /// </summary>
    public void Init() {
        ObjectiveSprite = PlayObject.GetSpriteByMainType(MainType,SubType);
        CurrentCount = TotalCount;
        OnCountChange();
    }
    public bool IsCompleted() {

        return CurrentCount <= 0;
    }
    /// <summary>
    /// Spawning stays allowed while CreatedCount is below TotalCount; with TotalCount 3, three
    /// matching objects may be created.
    /// </summary>
    public bool CanCreate() {
        return CreatedCount < TotalCount;
    }
    /// <summary>
    /// A match needs equal main types, and for Normal and MissionKey the colours must also be
    /// equal; other types match on main type alone. CurrentCount keeps falling below zero on later
    /// matches, but OnCountCompleted fires only on the step that lands exactly on 0. Returns
    /// ObjectivePos on a match and Vector3.zero otherwise, and callers test the result against
    /// zero.
    /// </summary>
    public Vector3 OnPlayobjectDestroyed(PlayObject.PlayObjectType mainType,PlayObject.PlayObjectColor subType) {
        Vector3 result = Vector3.zero;
        bool match = false;
        if (MainType == mainType) {

            if (mainType == PlayObject.PlayObjectType.Normal || mainType == PlayObject.PlayObjectType.MissionKey) {
                if (SubType == subType) {
                    match = true;
                }
            } else {
                match = true;
            }

        }
        if (match) {

            CurrentCount--;
            OnCountChange();
            if (OnCountCompleted != null && CurrentCount == 0) {
                OnCountCompleted();
            }
            result = ObjectivePos;
        }
        return result;
    }
    /// <summary>
    /// Uses the same matching rule as destruction. OnCountChanged is raised with the unchanged
    /// CurrentCount, so listeners see no new value from a creation.
    /// </summary>
    public void OnPlayobjectCreated(PlayObject.PlayObjectType mainType, PlayObject.PlayObjectColor subType) {
        bool match = false;
        if (MainType == mainType) {

            if (mainType == PlayObject.PlayObjectType.Normal || mainType == PlayObject.PlayObjectType.MissionKey) {
                if (SubType == subType) {
                    match = true;
                }
            } else {
                match = true;
            }
        }
        if (match) {
            CreatedCount++;
            OnCountChange();

        }
    }
    void OnCountChange() {
        if (OnCountChanged != null) {
            OnCountChanged(CurrentCount);
        }
    }
}


public class LevelObjectives : MonoBehaviour {
    /// <summary>
    /// Creation slots repeat every six created objects: position 5 in each cycle offers a key and
    /// position 2 offers a box.
    /// </summary>
    private const int CreationGap = 6;
    private const int KeysCreationIndex = 5;
    private const int BoxCreationIndex = 2;
    public List<ObjectiveCalculater> AnalizedObjectives = new List<ObjectiveCalculater>();
    public static LevelObjectives instance;
    /// <summary>
    /// Incremented once per object reported through OnPlayobjectCreated, whatever its type.
    /// </summary>
    int CreatedIndex = 0;
    public List<Image> ObjectivesImagesUI = new List<Image>();
    public List<Text> ObjectivesTextsUI = new List<Text>();
    public List<GameObject> ObjectivesImagesVUI = new List<GameObject>();
    public List<Image> StartObjectivesImagesUI = new List<Image>();
    public List<Text> StartObjectivesTextsUI = new List<Text>();
    /// <summary>
    /// Number of mission keys of each colour currently alive. Creation adds one and
    /// OnKeyStatusChange with destroyed=true removes one.
    /// </summary>
    Dictionary<PlayObject.PlayObjectColor,int> MissionKeysExists = new Dictionary<PlayObject.PlayObjectColor, int>();
    public GameObject Finger;
    public bool HaveBringDown;
    void Awake() {
        instance = this;
    }
    /// <summary>
    /// The finger hint appears only while the PlayerPrefs flag "objfinger" is not yet 1, and the
    /// flag is set as soon as it appears. OnPlayobjectDestroyed hides it again when an objective
    /// advances.
    /// </summary>
    void Start() {
        if (PlayerPrefs.GetInt("objfinger") != 1)
        {
            PlayerPrefs.SetInt("objfinger", 1);
            Finger.SetActive(true);

        }
    }
    /// <summary>
    /// With an empty AnalizedObjectives this returns true, because 0 equals 0.
    /// </summary>
    public bool DidWin() {
        int compltedCount = 0;
        for (int i = 0; i < AnalizedObjectives.Count; i++) {
            if (AnalizedObjectives[i].IsCompleted()) {
                compltedCount++;
            }
        }

        return compltedCount == AnalizedObjectives.Count;
    }
    
    /// <summary>
    /// Adds a zero entry for an unseen colour, so reading a count also grows the dictionary.
    /// </summary>
    public int GetExsitingKeysCount(PlayObject.PlayObjectColor subType) {
        if (!MissionKeysExists.ContainsKey(subType)) {
            MissionKeysExists.Add(subType,0);
        }
        return MissionKeysExists[subType];
    }
    /// <summary>
    /// destroyed=true subtracts one and false adds one. Nothing here stops the count from going
    /// below zero.
    /// </summary>
    public void OnKeyStatusChange(PlayObject.PlayObjectColor subType,bool destroyed) {

        if (!MissionKeysExists.ContainsKey(subType)) {
            MissionKeysExists.Add(subType, 0);
        }
        int modifier = destroyed ? -1 : 1;
        MissionKeysExists[subType] += modifier;
        
    }
    /// <summary>
    /// Picks a slot from CreatedIndex modulo CreationGap. For example, CreatedIndex 11 gives 5,
    /// which offers a key; 8 gives 2, which offers a box; any other remainder returns null. A
    /// chosen slot can also return null when its getter has nothing to offer.
    /// </summary>
    public MainAndSub GetObjectiveObjectToCreate() {
        MainAndSub result = null;
        int index = CreatedIndex % CreationGap;

        switch (index) {
            case KeysCreationIndex:
                // key;
                result = GetKeyToCreate();
                break;
            case BoxCreationIndex:
                // box
                result = GetBoxToCreate();
                break;
        }
        return result;
    }
    /// <summary>
    /// Uses the first UnmatchableDestroyFall tracker. Sub is left at its default because box
    /// matching ignores colour.
    /// </summary>
    public MainAndSub GetBoxToCreate() {
        MainAndSub result = null;
        var BoxObjective = instance.GetObjectivesBox();
        if (BoxObjective != null && BoxObjective.CanCreate()) {
            result = new MainAndSub();
            result.Main = PlayObject.PlayObjectType.UnmatchableDestroyFall;
        }
        return result;
    }
    /// <summary>
    /// Candidates are key objectives whose colour has no live key. They are sorted so the
    /// least-spawned colour comes first; for example, red created 2 and blue created 0 puts blue
    /// first. Only that first entry's CanCreate is checked, so if it is exhausted the result is
    /// null even when another colour could still spawn.
    /// </summary>
    public MainAndSub GetKeyToCreate() {
        MainAndSub result = null;
        var KeysObjectives = instance.GetObjectivesKeys();
        
        if (KeysObjectives.Count > 0) {
            // sort by created count, least created first
            if (KeysObjectives.Count > 1) {
                bool needToSort = true;

                // Each pass walks from the end toward the start, swapping neighbours that are out
                // of order. Passes repeat until one makes no swap.
                while (needToSort) {
                    needToSort = false;
                    for (int i = KeysObjectives.Count - 1; i >= 1; i--) {
                        var key1 = KeysObjectives[i];
                        var key2 = KeysObjectives[i - 1];
                        if(key1.CreatedCount < key2.CreatedCount) {
                            KeysObjectives[i - 1] = key1;
                            KeysObjectives[i] = key2;
                            needToSort = true;
                        }
                    }
                }
            }

            // ok we sorted
            if (KeysObjectives[0].CanCreate()) {
                result = new MainAndSub();
                result.Main = PlayObject.PlayObjectType.MissionKey;
                result.Sub = KeysObjectives[0].SubType;
            }
        }
        return result;

    }
    /// <summary>
    /// Informs every tracker of the new object, and also counts a new live key of that colour when
    /// the object is a MissionKey.
    /// </summary>
    public void OnPlayobjectCreated(PlayObject playobject) {
        CreatedIndex++;
        for (int i = 0; i < AnalizedObjectives.Count; i++) {
            AnalizedObjectives[i].OnPlayobjectCreated(playobject.MainType, playobject.SubType);
        }

        if (playobject.MainType == PlayObject.PlayObjectType.MissionKey) {
            OnKeyStatusChange(playobject.SubType, false);
        }
    }
    /// <summary>
    /// Notifies trackers in list order and stops at the first one whose returned position is
    /// non-zero and whose CurrentCount is still zero or above. Trackers after it do not receive
    /// this destruction. A match whose count has already gone negative does not stop the loop.
    /// Returns Vector3.zero when no tracker took the object.
    /// </summary>
    public Vector3 OnPlayobjectDestroyed( PlayObject playobject) {
        Vector3 result = Vector3.zero;
        for (int i = 0; i < AnalizedObjectives.Count; i++) {
            var objRes = AnalizedObjectives[i].OnPlayobjectDestroyed(playobject.MainType,playobject.SubType);
           
            if (Vector3.Distance(Vector3.zero,objRes) > 0.01f && AnalizedObjectives[i].CurrentCount >= 0) {
                result = objRes;
                Finger.SetActive(false);
                break;
            }

        }
        return result;
    }
    /// <summary>
    /// Builds a new list on each call, so the reordering in GetKeyToCreate never changes
    /// AnalizedObjectives itself.
    /// </summary>
    public List<ObjectiveCalculater> GetObjectivesKeys() {
        var MissionKeys = new List<ObjectiveCalculater>();
        for (int i = 0; i < AnalizedObjectives.Count; i++) {
            if (
                AnalizedObjectives[i].MainType == PlayObject.PlayObjectType.MissionKey &&
                GetExsitingKeysCount(AnalizedObjectives[i].SubType) == 0)
            {
                MissionKeys.Add(AnalizedObjectives[i]);
            }
        }
        return MissionKeys;
    }
    /// <summary>
    /// Returns the first box tracker, or null when the level has none.
    /// </summary>
    public ObjectiveCalculater GetObjectivesBox() {
        for (int i = 0; i < AnalizedObjectives.Count; i++) {
            if (AnalizedObjectives[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall) {
                return AnalizedObjectives[i];
                
            }
        }
        return null;
    }
    /// <summary>
    /// The order matters because InitUI reads the trackers built in the step before.
    /// AnalizedObjectives is appended to here, not cleared.
    /// </summary>
    public void Init(List<ObjectiveData> objectives) {
        CreateAnalizedObjectives(objectives);
        InitUI();

    }
    /// <summary>
    /// Maps tracker index to UI slot: one objective uses slot 1, two use 1 and 2, three use 0 to 2,
    /// and four use 0 to 3.
    /// </summary>
    void InitUI() {
        int[] UIIndexes = new int[] { 0,1,2,3};
        if (AnalizedObjectives.Count == 1) {
            UIIndexes = new int[] { 1 };
        }
        if (AnalizedObjectives.Count == 2) {
            UIIndexes = new int[] { 1,2 };
        }
        if (AnalizedObjectives.Count == 3) {
            UIIndexes = new int[] { 0, 1,2 };
        }
        UIStartObjectivesPanel.instance.SetObjectiveCount(AnalizedObjectives.Count);
        HaveBringDown = false;
        for (int i = 0; i < AnalizedObjectives.Count; i++) {
            AnalizedObjectives[i].UIIndex = UIIndexes[i];
            ObjectivesImagesUI[UIIndexes[i]].sprite = AnalizedObjectives[i].ObjectiveSprite;
            ObjectivesTextsUI[UIIndexes[i]].text = AnalizedObjectives[i].TotalCount.ToString();
           
            StartObjectivesImagesUI[UIIndexes[i]].sprite = AnalizedObjectives[i].ObjectiveSprite;
            StartObjectivesTextsUI[UIIndexes[i]].text = AnalizedObjectives[i].TotalCount.ToString();
            var current = AnalizedObjectives[i];
            current.ObjectivePos = ObjectivesImagesUI[UIIndexes[i]].transform.position;
            // Both handlers capture current and read its UIIndex. The count text shows negative
            // counts as "0".
            current.OnCountChanged += (count) => {
                ObjectivesTextsUI[current.UIIndex].text = count >= 0 ? count.ToString() : "0";
            };
            // On reaching exactly zero, the tracker's count text is hidden and its slot's
            // ObjectivesImagesVUI object is shown.
            current.OnCountCompleted += ()=> {
                ObjectivesTextsUI[current.UIIndex].gameObject.SetActive(false);
                ObjectivesImagesVUI[current.UIIndex].gameObject.SetActive(true);
            };
            if (current.ObjectiveType == GameHandler.LevelObjective.BringDown) {
                HaveBringDown = true;
            }
        }
        // The bring-down instructions appear one second in, until a won bring-down level sets
        // the "winBringd" flag.
        if (HaveBringDown && PlayerPrefs.GetInt("winBringd") != 1) {
            Invoke("ShowBringDownInstructions",1);
        }

        // Hides the unused slots in both the in-game and start panels. ObjectivesTextsUI is not
        // toggled here.
        if (AnalizedObjectives.Count != 4) {
            for (int i = 0; i < ObjectivesImagesUI.Count; i++) {
                bool exists = false;
                for (int j = 0; j < UIIndexes.Length; j++) {
                    
                    if (i == UIIndexes[j]) {
                        exists = true;
                        break;
                    }
                }
               
                ObjectivesImagesUI[i].gameObject.SetActive(exists);
                StartObjectivesImagesUI[i].gameObject.SetActive(exists);
                StartObjectivesTextsUI[i].gameObject.SetActive(exists);

            }
        }
    }
    /// <summary>
    /// This method is invoked by its string name through Invoke, so renaming it silently stops the
    /// delayed call. It switches the instructions panel to its bring-down content before showing
    /// it.
    /// </summary>
    void ShowBringDownInstructions() {
        var instruct = PanelController.instance.InstructionsPanel.gameObject.GetComponent<InstructionsPanel>();
        instruct.BringDownParent.SetActive(true);
        instruct.BoostParent.SetActive(false);
        instruct.Show();
    }
    /// <summary>
    /// Always passes level 1, so the colour rotation from GetIntsByLevel starts at the same place
    /// on every call. Only entries left on become trackers.
    /// </summary>
    void CreateAnalizedObjectives(List<ObjectiveData> objectives) {

        var Analized = GetAnalyzedObjectiveDataList(objectives,1);
        for (int i = 0; i < Analized.Count; i++) {
            if (Analized[i].IsOn) {
                var Calculater = new ObjectiveCalculater();
                Calculater.ObjectiveType = Analized[i].ObjectiveType;
                Calculater.MainType = Analized[i].mainType;
                Calculater.SubType = Analized[i].subType;
                Calculater.TotalCount = Analized[i].TotalCount;
                Calculater.Init();
                AnalizedObjectives.Add(Calculater);
            }
        }
    }
    /// <summary>
    /// CollectColor and BringDown objectives split into TotalTypes per-colour entries, each with
    /// TotalCount / TotalTypes using integer division, so 10 over 3 types gives 3 each, 9 in total.
    /// Those split entries are always on, whatever the source IsOn says, and types beyond the
    /// available colours are skipped. Jelly and box entries are on only when their count is
    /// positive, ice keeps its source flag, and other objective types are dropped.
    /// </summary>
    public static List<ObjectiveData> GetAnalyzedObjectiveDataList(List<ObjectiveData> objectives,int level) {
        var result = new List<ObjectiveData>();
        for (int i = 0; i < objectives.Count; i++) {
            if (objectives[i].ObjectiveType == GameHandler.LevelObjective.CollectColor) {
                int[] numbers = GetIntsByLevel(GameHandler.instance.MaxColor, level,1);
                var ColorsNumber = new PlayObject.PlayObjectColor[numbers.Length];
                for (int j = 0; j < numbers.Length; j++) {
                    ColorsNumber[j] = (PlayObject.PlayObjectColor)numbers[j];
                }
                int TotalCountNumber = objectives[i].TotalCount;
                for (int j = 0; j < objectives[i].TotalTypes; j++) {
                    
                    if (j >= ColorsNumber.Length) {
                        continue;
                    }
                    var obj = new ObjectiveData();
                    obj.IsOn = true;
                    obj.ObjectiveType = GameHandler.LevelObjective.CollectColor;
                    obj.mainType = PlayObject.PlayObjectType.Normal;
                    obj.subType = ColorsNumber[j];
                    obj.TotalCount = TotalCountNumber / objectives[i].TotalTypes;
                    result.Add(obj);
                    
                }
                    
            }
            else if (objectives[i].ObjectiveType == GameHandler.LevelObjective.BringDown) {
                // BringDown draws from three values rotated by level and offset by 7.
                int[] numbers = GetIntsByLevel(3, level,7);
                var ColorsNumber = new PlayObject.PlayObjectColor[numbers.Length];
                for (int j = 0; j < numbers.Length; j++) {
                    ColorsNumber[j] = (PlayObject.PlayObjectColor)numbers[j];
                }
                int TotalCountNumber = objectives[i].TotalCount;
                for (int j = 0; j < objectives[i].TotalTypes; j++) {

                    if (j >= ColorsNumber.Length) {
                        continue;
                    }

                    var obj = new ObjectiveData();
                    obj.IsOn = true;
                    obj.ObjectiveType = GameHandler.LevelObjective.BringDown;
                    obj.mainType = PlayObject.PlayObjectType.MissionKey;
                    obj.subType = ColorsNumber[j];
                    obj.TotalCount = TotalCountNumber / objectives[i].TotalTypes;
                    result.Add(obj);

                }

            }
            else if(objectives[i].ObjectiveType == GameHandler.LevelObjective.CollectJelly) {
                var obj = new ObjectiveData();
                obj.IsOn = objectives[i].TotalCount > 0;
                obj.ObjectiveType = GameHandler.LevelObjective.CollectJelly;
                obj.mainType = PlayObject.PlayObjectType.TileCollectable;
                obj.TotalCount = objectives[i].TotalCount;
                result.Add(obj);
            }
            else if (objectives[i].ObjectiveType == GameHandler.LevelObjective.CollectIce) {
                var obj = new ObjectiveData();
                obj.IsOn = objectives[i].IsOn;
                obj.ObjectiveType = GameHandler.LevelObjective.CollectIce;
                obj.mainType = PlayObject.PlayObjectType.UnmatchableDestroyStay;
                obj.TotalCount = objectives[i].TotalCount;
                result.Add(obj);
            }
            else if (objectives[i].ObjectiveType == GameHandler.LevelObjective.CollectBox) {
                var obj = new ObjectiveData();
                obj.IsOn = objectives[i].TotalCount > 0;
                obj.ObjectiveType = GameHandler.LevelObjective.CollectBox;
                obj.mainType = PlayObject.PlayObjectType.UnmatchableDestroyFall;
                obj.TotalCount = objectives[i].TotalCount;
                result.Add(obj);
            }
        }
        // Each CollectJelly entry in turn is swapped into index 0, so with a single jelly entry it
        // becomes first and the former first takes its place.
        for (int i = 0; i < result.Count; i++) {
            if (result[i].ObjectiveType == GameHandler.LevelObjective.CollectJelly) {
                var tmp = result[0];
                result[0] = result[i];
                result[i] = tmp;
            }
        }
        // The count is checked after incrementing, so the fifth entry that is on, and every entry
        // after it, is switched off; at most four remain on.
        int onCount = 0;
        for (int i = 0; i < result.Count; i++) {
            if (result[i].IsOn) {
                onCount++;
            }
            if (onCount > 4) {
                result[i].IsOn = false;
            }
        }
        return result;
    }
    /// <summary>
    /// Returns 0..max-1 rotated to start at level % max, each plus offset. For example, max 4,
    /// level 1 and offset 1 trace to 2, 3, 4, 1. max must be positive, because the modulo divides
    /// by it.
    /// </summary>
    public static int[] GetIntsByLevel(int max,int level,int offset = 0) {
        int startingInt = level % max;
        int[] result = new int[max];
        for(int i = 0; i < max; i++) {
            result[i] = ((startingInt + i) % max) + offset;
        }
        return result;
    }

}
/// <summary>
/// Kind of object returned by the creation getters; Sub is set only for keys.
/// </summary>
public class MainAndSub {
    public PlayObject.PlayObjectType Main;
    public PlayObject.PlayObjectColor Sub;
}
}
