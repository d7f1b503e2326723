using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreTests
{
    [Fact]
    public void SavedLevelReadsBackAndUnsavedOneComesFromResources()
    {
        Harness.Start("BrickBreaker", "none");
        var data = Path.Combine(Path.GetTempPath(), "factory-tests", "data" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(data, "Resources", "Json"));
        File.WriteAllText(Path.Combine(data, "Resources", "Json", "level3.txt"), "{\"from\":\"resources\"}");
        Application.dataPath = data;
        var saver = new GameObject("Saver").AddComponent<SaveAndReadFromFile>();

        saver.WritingToFile("5", "{\"from\":\"saved\"}", data + "/Saved/");

        Assert.Equal("{\"from\":\"saved\"}", SaveAndReadFromFile.ReadFile(5, data + "/Saved/"));
        Assert.Equal("{\"from\":\"resources\"}", SaveAndReadFromFile.ReadFile(3, data + "/Saved/"));
        Assert.Equal("null", SaveAndReadFromFile.ReadFile(4, data + "/Saved/"));
    }

    [Fact]
    public void GameCurrencyShowsTheCoinsStoredUnderCur()
    {
        Harness.Start("BrickBreaker", "none");
        PlayerPrefs.SetInt("cur", 42);
        var panel = new GameObject("Coins").AddComponent<GameCurrency>();
        panel.CurrencyText = new GameObject("Text", typeof(RectTransform)).AddComponent<Text>();

        panel.Show();

        Assert.Equal("42", panel.CurrencyText.text);
    }
}
