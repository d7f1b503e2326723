/*
 * Tests shared code outside any one game: saving and reading level files with a fallback to
 * Resources, the coin display read from the "cur" pref, and error handling in the Harness command
 * runner. Where files are involved, Application.dataPath points at a fresh temporary folder so
 * that runs share no files.
 */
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
        // The Guid in "N" format gives 32 hex digits with no hyphens, one new folder per run.
        var data = Path.Combine(Path.GetTempPath(), "factory-tests", "data" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(data, "Resources", "Json"));
        File.WriteAllText(Path.Combine(data, "Resources", "Json", "level3.txt"), "{\"from\":\"resources\"}");
        Application.dataPath = data;
        var saver = new GameObject("Saver").AddComponent<SaveAndReadFromFile>();

        saver.WritingToFile("5", "{\"from\":\"saved\"}", data + "/Saved/");

        // Level 5 is read from Saved. Level 3 falls back to Resources/Json. Level 4 exists in
        // neither place and reads back as the string "null".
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

    [Fact]
    public void ACommandWhoseMethodThrowsOrWhoseArgumentHasTheWrongTypePrintsTheErrorAndTheNextRuns()
    {
        Harness.Start("BubbleShooter", "Boot");
        Harness.Run("wait 1");
        // This folder is never created, so a save into it must fail.
        Application.dataPath = Path.Combine(Path.GetTempPath(), "factory-tests", "empty" + System.Guid.NewGuid().ToString("N"));

        // Run returns the shown output. The first two commands fail, and the third must still run.
        var shown = Harness.Run("call ProjectSelector ProjectSelector SaveProjectData", "set IAPPanel IAPPanel PackIds x", "print Level1");

        // A failing command is shown as "? ", the command, then ": " and the error message.
        Assert.Contains("? call ProjectSelector ProjectSelector SaveProjectData: Could not find a part of the path", shown);
        Assert.Contains("? set IAPPanel IAPPanel PackIds x: Invalid cast", shown);
        Assert.Contains("Level1/Button", shown);
    }
}
