/*
 * Covers the bubble shooter start: the boot scene reads the config and moves to the map, and level
 * buttons show stars, locks and a next-level mark from PlayerPrefs. Playing a level hands it to
 * the game scene, dragging scrolls the map, and the map shows stored coins. Each test starts with
 * fresh prefs, so values set before the first wait are the ones the map reads when it builds.
 */
using System.IO;
using BubbleShooter;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class StartAndMapTests
{
    [Fact]
    public void BootReadsTheConfigAndOpensTheMap()
    {
        Harness.Start("BubbleShooter", "Boot");

        Assert.Equal("Bubble Pop", ProjectSelector.instance.ProductName);
        Assert.Equal(900, ProjectSelector.instance.MaxLevels);
        Assert.IsType<BubbleShooterOverrideEvents>(OverRideEvents.instance);
        Assert.True(Audio.instance.gameObject.activeInHierarchy);
        // The map scene is active about 1.1 seconds after boot.
        Harness.Run("wait 1.1");
        Assert.Equal("Map", Engine.ActiveScene);
        Assert.NotNull(Host.Find("Level2/Button"));
        Assert.Null(Host.Find("Level3/Button"));
    }

    [Fact]
    public void PlayHandsTheLevelToTheGameAndAsksForItsScene()
    {
        Harness.Start("BubbleShooter", "Boot");
        Harness.Run("wait 1.5", "click Level1/Button", "wait 0.5");
        Assert.Equal("Level 1", Harness.Find<Text>("StartGamePanel/Level").text);

        Harness.Run("click Play", "frames 2");

        var file = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Json", "level1.txt"));
        Assert.Equal(1, GameHandler.CurrentLevel);
        // The stored level data is compared with the file parsed and re-serialised, so only its
        // content counts, not its formatting.
        Assert.Equal(JSON.Parse(file).ToString(), GameHandler.CurrentLevelData);
        Assert.Equal("BubbleShooterGame", Engine.ActiveScene);
    }

    [Fact]
    public void ALevelPastTheNextOneCannotBeOpened()
    {
        Harness.Start("BubbleShooter", "Boot");
        Harness.Run("wait 1.5");

        // With no level complete, level 2 is locked: the click finds no active button and no panel
        // opens.
        Assert.Contains("no active button", Harness.Run("click Level2/Button"));
        Assert.Null(PanelController.instance.CurrentlyIn);
    }

    [Fact]
    public void StarsAndTheNextLevelMarkFollowPlayerPrefs()
    {
        Harness.Start("BubbleShooter", "Boot");
        // Set after boot but before the map builds: level 1 complete, with 2 stored under lsta1.
        PlayerPrefs.SetInt("mlc", 1);
        PlayerPrefs.SetInt("lsta1", 2);
        Harness.Run("wait 1.5");

        var level1 = Harness.Find<LevelButton>("Level1");
        // Sprite names are compared in the order of the Stars array.
        Assert.Equal(new[] { "Star0", "Star0", "Star1" }, System.Array.ConvertAll(level1.Stars, s => s.sprite.name));
        Assert.False(level1.ImageIndication.gameObject.activeSelf);
        // The next-level mark moves to level 2, which becomes clickable.
        Assert.True(Harness.Find<LevelButton>("Level2").ImageIndication.gameObject.activeSelf);
        Assert.True(Harness.Find<Button>("Level2/Button").interactable);
    }

    [Fact]
    public void DraggingTheMapScrollsItAndATapWhileDraggingOpensNothing()
    {
        Harness.Start("BubbleShooter", "Boot");
        Harness.Run("wait 1.5", "down 0 0", "move 0 -3");

        // The content follows the drag to within two decimals.
        Assert.Equal(-3, Host.Find("Canvas/Content").transform.localPosition.y, 2);
        // A click while the pointer is still down, then the release, must open no panel.
        Harness.Run("click Level1/Button", "up 0 -3");
        Assert.Null(PanelController.instance.CurrentlyIn);
    }

    [Fact]
    public void TheMapShowsTheStoredCoinsWhenItOpens()
    {
        Harness.Start("BubbleShooter", "Boot");
        // Set before the map opens, so its coin text shows 46.
        PlayerPrefs.SetInt("cur", 46);
        Harness.Run("wait 1.5");

        Assert.Equal("46", Harness.Find<Text>("Coins/Amount").text);
    }
}
