/*
 * Holds one persistent per-project configuration: game type, art set ids, store and ad keys,
 * version and level count. In Awake it becomes the shared instance, adds the event-override
 * component for CurrentGameType, parses the '^'-separated config text asset from Resources into
 * its fields, activates the listed objects and loads the Map scene one second later. The static
 * tools use the same one-line record format in ProjectsData/<id>.txt. They also copy a record into
 * Resources/config.txt, rewrite the Android manifest's package attribute, and copy or renumber
 * image files. The static members work through instance, so Awake or SetInstance must run first.
 */
using BubbleShooter;
using MyBH;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Application = UnityEngine.Application;

public class ProjectSelector : MonoBehaviour
{
    /// <summary>
    /// Set by Awake or SetInstance; every static helper below reads and writes fields through it.
    /// </summary>
    [System.NonSerialized]
    public static ProjectSelector instance;
    public Acc GameAcount;
    public GameType CurrentGameType;
    public int ProjectId;
    public int VersionCode;
    public string GuiType;
    public string GuiId;
    public string BubblesId;
    public string ItemsId;
    public string PathId;
    public string BackgroundId;
    public int MaxLevels;
    public String ProductName;
    public String PackageIdAndroid;
    public String ChartboostId;
    public String ChartboostSecret;
    /// <summary>
    /// Stored as field 8 of the project record and returned by GetIapKey.
    /// </summary>
    public String GoogleIAP;
    public int compileAll = 0;


    [HideInInspector]
    public string IconId;

    /// <summary>
    /// Activated only after the config is parsed, so their own Awake and OnEnable see the loaded
    /// values.
    /// </summary>
    public GameObject[] EnableAfterConfigLoad;
    private static string[] compenyName = new string[] { "studio alpha", "studio beta", "studio gamma", "studio delta", "studio epsilon" };

    /// <summary>
    /// Stored in the record as its integer value (field 11), so reordering members changes what
    /// saved records mean.
    /// </summary>
    public enum Acc
    {
        cp = 0,
        blmths,
        blmthsgames,
        matchpuzzlegame,
        matchgamesblast
    }
    /// <summary>
    /// Stored as field 12 of the record; NON makes the Android build methods stop with an error.
    /// </summary>
    public enum GameType
    {
        NON,
        BubbleShooter,
        BlockBlast,
        BrickShooter,
        MatchThreeA
    }
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        // Runs before the config is parsed, so the component follows the CurrentGameType set in
        // the inspector, not field 12 of the config.
        AddOverideEventsByGameType();
        // Needs a TextAsset named config in a Resources folder, which MoveConfig produces. If the
        // asset is missing, t is null and t.text throws.
        TextAsset t = Resources.Load("config") as TextAsset;
        LoadDataInternal(t.text);
        for (int i = 0; i < EnableAfterConfigLoad.Length; i++)
        {
            EnableAfterConfigLoad[i].SetActive(true);
        }
        StartCoroutine(OnFinishInit());
    }
    IEnumerator OnFinishInit()
    {
        // The object survives the switch to Map through DontDestroyOnLoad.
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("Map");
    }
    public static string BundleId()
    {
        // RateUsScript uses this to build the store page address.
        return Application.bundleIdentifier;
    }
    /// <summary>
    /// Adds at most one override component; NON adds none.
    /// </summary>
    void AddOverideEventsByGameType()
    {
        if (CurrentGameType == GameType.BlockBlast)
        {
            gameObject.AddComponent<BlockBlast.BloackBlastOverRideEvents>();
        }
        else if (CurrentGameType == GameType.BrickShooter)
        {
            gameObject.AddComponent<BrickShooter.BrickShooterOverrideEvents>();
        }
        else if (CurrentGameType == GameType.BubbleShooter)
        {
            gameObject.AddComponent<BubbleShooter.BubbleShooterOverrideEvents>();
        }
        else if (CurrentGameType == GameType.MatchThreeA)
        {
            gameObject.AddComponent<MatchThree.MatchThreeOverRideEvents>();
        }
    }
    void OnEnable()
    {
    }
    public void SetInstance()
    {
        instance = this;
    }
    public string GetIapKey()
    {
        return instance.GoogleIAP;
    }
    public static void SetScenes()
    {
    }
    public static void SetUpProject()
    {
    }
    static void ChangePackageApplovin()
    {
        String fileName = "AndroidManifest.xml";
        string path = string.Empty + Application.dataPath + "/Plugins/Android/";
        var filePath = path + fileName;
        var fileContent = File.ReadAllText(filePath);
        string fileCutPrefix = string.Empty;
        string fileCutPostfix = string.Empty;

        // Finds the first package=" attribute. The prefix keeps everything up to and including the
        // opening quote, and the postfix starts at the closing quote, so only the old name is
        // replaced. For example, package="a.b" with PackageIdAndroid x.y becomes package="x.y".
        for (int i = 9; i < fileContent.Length; i++)
        {
            if (fileContent.Substring(i, 9).Equals("package=\""))
            {
                fileCutPrefix = fileContent.Substring(0, i + 9);
                i += 9;
                while (fileContent[i] != '"')
                {
                    i++;
                }
                fileCutPostfix = fileContent.Substring(i, fileContent.Length - i);
                break;
            }
        }

        var changedText = fileCutPrefix + instance.PackageIdAndroid + fileCutPostfix;
        File.WriteAllText(filePath, changedText);
    }
    static void MoveConfig(string projectId)
    {
        try
        {
            var fileName = projectId + ".txt";
            string path = string.Empty + Application.dataPath + "/ProjectsData/";
            var fileDestenation = "config.txt";
            string newPath = string.Empty + Application.dataPath + "/Resources/";

            string fullPath = path + fileName;
            string newFullPath = newPath + fileDestenation;


            // Overwrites any existing config.txt; failures such as a missing project file are only
            // logged.
            File.Copy(fullPath, newFullPath, true);

        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);

        }
    }
    public static void CopyLevels()
    {


    }

    /// <summary>
    /// An existing target is deleted with all it holds, then made anew.
    /// </summary>
    static void CopyAll(DirectoryInfo source, DirectoryInfo target)
    {

        if (Directory.Exists(target.FullName))
        {
            Debug.Log(target.FullName);
            string[] files = Directory.GetFiles(target.FullName);
            foreach (string file in files)
            {
                File.Delete(file);
            }
            Directory.Delete(target.FullName, true);
        }

        Directory.CreateDirectory(target.FullName);

        // Copy each file into the new directory.
        foreach (FileInfo fi in source.GetFiles())
        {
            Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
            fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
        }

        // Copy each subdirectory using recursion.
        foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
        {
            // Recurses depth-first. The subfolder just created passes the Exists check in the
            // nested call, so it is emptied and recreated before being filled.
            DirectoryInfo nextTargetSubDir =
                target.CreateSubdirectory(diSourceSubDir.Name);
            CopyAll(diSourceSubDir, nextTargetSubDir);
        }
    }
    static void EditorUpdate()
    {

    }
    static void LevelCheck()
    {
        var isValid = true;

        if (instance.CurrentGameType == GameType.BubbleShooter)
        {
            for (int i = 1; i <= MapPositioner.MaxLevelAvialable(); i++)
            {
                try
                {
                }
                catch
                {
                    isValid = false;
                    Debug.LogError("error at level" + i);
                }
            }
        }

        if (isValid)
        {
            Debug.Log("all levels are valid");
        }

    }
    /// <summary>
    /// Copies &lt;dataPath&gt;&lt;sourceFolderName&gt;&lt;sourceFileName&gt;.png to
    /// &lt;dataPath&gt;&lt;destenationFileName&gt;.png, so the folder needs slashes on both ends
    /// and the destination name needs a leading one. For example, ("5", "/Guis/", "/Icon") copies
    /// Guis/5.png to Icon.png.
    /// </summary>
    static void MoveFiles(string sourceFileName, string sourceFolderName, string destenationFileName)
    {
        try
        {
            var fileName = sourceFileName + ".png";
            string path = string.Empty + Application.dataPath + sourceFolderName;
            var fileDestenation = destenationFileName + ".png";
            string newPath = string.Empty + Application.dataPath;

            string fullPath = path + fileName;
            string newFullPath = newPath + fileDestenation;

            File.Copy(fullPath, newFullPath, true);

        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }


    }
    public static void SaveProjectData()
    {
        // An empty or "0" icon id gets a fresh value from IconCreator before the record is
        // written.
        if (string.IsNullOrEmpty(instance.IconId) || instance.IconId == "0")
        {
            instance.IconId = IconCreator.GetIcon();
        }
        // The field order is the record format that LoadDataInternal reads back by index: 0
        // project id, 1 GUI, 2 bubbles, 3 background, 4 product name, 5 Android package, 6 to 8 ad
        // and purchase keys, 9 icon, 10 version, 11 account, 12 game type, 13 items, 14 path, 15
        // max levels, 16 GUI type. A '^' inside any value shifts every later field.
        var line = instance.ProjectId.ToString() + "^"
        + instance.GuiId.ToString() + "^"
        + instance.BubblesId.ToString() + "^"
        + instance.BackgroundId.ToString() + "^"
        + instance.ProductName.ToString() + "^"
        + instance.PackageIdAndroid.ToString() + "^"
        + instance.ChartboostId.ToString() + "^"
        + instance.ChartboostSecret.ToString() + "^"
        + instance.GoogleIAP.ToString() + "^"
        + instance.IconId.ToString() + "^"
        + instance.VersionCode.ToString() + "^"
        + ((int)instance.GameAcount).ToString() + "^"
        + ((int)instance.CurrentGameType).ToString() + "^"
        + instance.ItemsId.ToString() + "^"
        + instance.PathId.ToString() + "^"
        + instance.MaxLevels.ToString() + "^"
        + instance.GuiType.ToString()
        ;
        instance.WritingToFile(instance.ProjectId, line);
    }
    public static void LoadProjectData()
    {
        var data = instance.ReadFile(instance.ProjectId);
        // If the record file is missing or empty, the current fields stay as they are.
        if (data.Equals("null")) return;
        LoadDataInternal(data);
    }
    static void LoadDataInternal(string data)
    {
        // Field 0 is not read back, and fields 1 to 10 must be present. Shorter records fall back
        // to defaults for the missing tail: account cp, game type BubbleShooter, ItemsId
        // unchanged, PathId "1", MaxLevels 900, GuiType "1".
        var properties = data.Split('^');
        instance.GuiId = properties[1];
        instance.BubblesId = properties[2];
        instance.BackgroundId = properties[3];
        instance.ProductName = properties[4];
        instance.PackageIdAndroid = properties[5];
        instance.ChartboostId = properties[6];
        instance.ChartboostSecret = properties[7];
        instance.GoogleIAP = properties[8];
        instance.IconId = properties[9];
        instance.VersionCode = int.Parse(properties[10]);
        // For example, a record of 12 fields (indices 0 to 11) reads its account from field 11 but
        // has no field 12, so CurrentGameType becomes BubbleShooter.
        instance.GameAcount = (Acc)(properties.Length <= 11 ? (int)Acc.cp : int.Parse(properties[11]));
        instance.CurrentGameType = (GameType)(properties.Length <= 12 ? (int)GameType.BubbleShooter : int.Parse(properties[12]));
        instance.ItemsId = properties.Length <= 13 ? instance.ItemsId : properties[13];
        instance.PathId = properties.Length <= 14 ? "1" : properties[14];
        instance.MaxLevels = properties.Length <= 15 ? 900 : int.Parse(properties[15]);
        instance.GuiType = properties.Length <= 16 ? "1" : properties[16];
    }
    static string GetPath()
    {
        return Application.dataPath + "/ProjectsData/";
    }
    string GetFile(int id)
    {
        return id.ToString() + ".txt";
    }
    public string ReadFile(int id)
    {
        // Returns the text "null" rather than a null reference, which is what LoadProjectData
        // checks for.
        string missing = "null";
        try
        {
            if (!File.Exists(GetPath() + GetFile(id)))
            {
                Debug.Log("Could not Open the file: " + GetFile(id) + " for reading.");
                return missing;
            }
            using StreamReader reader = File.OpenText(GetPath() + GetFile(id));
            // A record is one line, so only the first line is read.
            string line = reader.ReadLine();
            if (line != null)
            {
                reader.Close();
                return line;
            }
            return missing;
        }
        catch
        {
            return missing;
        }
    }

    public void WritingToFile(int id, string line)
    {
        // Both branches write the same way, and the check only picks the log message.
        // File.WriteAllText throws if the ProjectsData folder does not exist.
        if (File.Exists(GetPath() + GetFile(id)))
        {
            File.WriteAllText(GetPath() + GetFile(id), line);
            Debug.Log("override new file: " + GetFile(id));
            return;
        }
        Debug.Log("creating new file: " + GetFile(id));
        File.WriteAllText(GetPath() + GetFile(id), line);
    }


    public static void CreateDescription()
    {
        Debug.Log(BubbleDescriptions.GetDiscription(instance.ProductName));
    }
    public static void RenameFiles()
    {
        // Numbers the folder's files consecutively from 83 in GetFiles order, and each skipped
        // DS_Store entry lowers startIndex so the next file takes its number. For example, [a,
        // .DS_Store, b] become 83.png and 84.png.
        int startIndex = 83;
        var bgPath = "/Users/peldenor/Desktop/guis/bgs/" + "ScriptFolder" + "/";

        var files = Directory.GetFiles(bgPath);

        for (int i = 0; i < files.Length; i++)
        {
            if (files[i].Contains("DS_Store")) { startIndex--; continue; }
            try
            {
                string fullPath = files[i];
                string newFullPath = bgPath + (startIndex + i) + ".png";
                File.Move(fullPath, newFullPath);

            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
    }
    public static void AndroidBuildArm()
    {
        // Stops with an error while the game type is NON.
        if (instance.CurrentGameType == GameType.NON) { Debug.LogError("GAME TYPE IS NON!!!!"); return; }
    }
    public static void AndroidBuildx86()
    {
        if (instance.CurrentGameType == GameType.NON) { Debug.LogError("GAME TYPE IS NON!!!!"); return; }
    }
    public static void AndroidBuildBoth()
    {
        if (instance.CurrentGameType == GameType.NON) { Debug.LogError("GAME TYPE IS NON!!!!"); return; }
    }
    private static string GetPathApk(string finish)
    {
        // Builds <ProjectId>/<ProductName with underscores>_V<VersionCode><finish>. For example,
        // "Bubble Pop", version 7 and ".apk" give Bubble_Pop_V7.apk.
        var path = "/Users/peldenor/Desktop/builds/Android/" + instance.ProjectId.ToString() + "/";
        return path + instance.ProductName.Replace(" ", "_") + "_V" + instance.VersionCode.ToString() + finish;
    }
    public static void PackageFindM()
    {
        // Scans records 1 to 399 in order and stops at the first missing file, so later records
        // are reached only if the numbering has no gaps. It logs the first record whose field 5
        // equals PackageFind, then stops. Errors on a single record, such as too few fields, are
        // swallowed and the scan moves on.
        for (int i = 1; i < 400; i++)
        {
            try
            {
                if (File.Exists(GetPath() + instance.GetFile(i)))
                {
                    using StreamReader reader = File.OpenText(GetPath() + instance.GetFile(i));
                    string line = reader.ReadLine();
                    if (line != null)
                    {
                        reader.Close();
                        var properties = line.Split('^');
                        if (properties[5] == instance.PackageFind)
                        {
                            Debug.Log(line);
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }

            }
            catch
            {

            }
        }
    }
    /// <summary>
    /// The Android package id that PackageFindM looks for.
    /// </summary>
    public string PackageFind;
}
