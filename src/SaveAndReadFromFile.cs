using System.IO;
using UnityEngine;

using UnityEngine.UI;

public class SaveAndReadFromFile : MonoBehaviour
{

    public Text MessegeDisplayText;

    public static SaveAndReadFromFile instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reads path + "level&lt;N&gt;.txt" when that file exists; otherwise the level comes from
    /// Resources/Json/level&lt;N&gt; (unless fromResources is false), and "null" is returned when
    /// that asset is absent.
    /// </summary>
    public static string ReadFile(int wantedLevel, string path, bool fromResources = true)
    {
        try
        {
            if (File.Exists(path + "level" + wantedLevel + ".txt"))
                return File.ReadAllText(path + "level" + wantedLevel + ".txt");
            if (!fromResources)
                return "null";
            TextAsset asset = Resources.Load("Json/level" + wantedLevel) as TextAsset;

            if (asset == null)
            {
                return "null";
            }
            return asset.text;
        }
        catch
        {
            return "null";
        }

    }

    public void WritingToFile(string level, string json, string path)
    {
        var fileNameLevel = "level" + level + ".txt";
        Directory.CreateDirectory(path);
        File.WriteAllText(path + fileNameLevel, json);
    }

}
