/*
 * Checks the project tools of the boot scene. Per-project settings are saved as one
 * caret-separated line in ProjectsData/<id>.txt and read back, a search logs the line holding a
 * package, and a store description and the screenshot scene are built. A second app runs the same
 * save, load and find through host commands. Selector starts the host and points
 * Application.dataPath at a new temp folder, so settings files written through it never reach
 * another test.
 */
using System.IO;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

public class FactoryToolsTests
{
    static ProjectSelector Selector()
    {
        Harness.Start("BubbleShooter", "Boot");
        // A new GUID-named folder on each call gives the test an empty ProjectsData, so a file
        // left by an earlier test can't be loaded by a later one.
        Application.dataPath = Path.Combine(Path.GetTempPath(), "factory-tests", "data" + System.Guid.NewGuid().ToString("N"));
        // Save and load use ProjectsData under dataPath, as the file reads below show, so the
        // folder is made before either runs.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "ProjectsData"));
        return ProjectSelector.instance;
    }

    [Fact]
    public void SavedSettingsLoadBackAndAShortLineGetsTheDefaults()
    {
        var p = Selector();
        p.ProjectId = 7;
        p.ProductName = "Pop Land";
        p.PackageIdAndroid = "com.factory.popland";
        p.IconId = "0";
        p.GameAcount = ProjectSelector.Acc.matchpuzzlegame;
        p.CurrentGameType = ProjectSelector.GameType.BlockBlast;
        p.ItemsId = "4";
        p.PathId = "2";
        p.MaxLevels = 120;
        p.GuiType = "3";
        ProjectSelector.SaveProjectData();
        // IconId was "0" before saving; the test expects the save to leave a value from 1 to 10 in
        // its place.
        Assert.InRange(int.Parse(p.IconId), 1, 10);
        var saved = File.ReadAllText(Path.Combine(Application.dataPath, "ProjectsData", "7.txt"));

        // Every saved field is spoiled here except ItemsId, IconId and ProjectId, so the asserts
        // below can tell loaded values from ones still in memory.
        p.ProductName = p.PackageIdAndroid = p.PathId = p.GuiType = "x";
        p.MaxLevels = 1;
        p.GameAcount = ProjectSelector.Acc.cp;
        p.CurrentGameType = ProjectSelector.GameType.NON;
        ProjectSelector.LoadProjectData();
        // Loading must not rewrite the file: its text still equals the saved copy.
        Assert.Equal(saved, File.ReadAllText(Path.Combine(Application.dataPath, "ProjectsData", "7.txt")));
        Assert.Equal(("Pop Land", "com.factory.popland", "2", "3", 120), (p.ProductName, p.PackageIdAndroid, p.PathId, p.GuiType, p.MaxLevels));
        Assert.Equal((ProjectSelector.Acc.matchpuzzlegame, ProjectSelector.GameType.BlockBlast), (p.GameAcount, p.CurrentGameType));

        // A 13-field line, shorter than a full save: the fields it carries are read, and the
        // expectations show the rest coming back as defaults, such as MaxLevels 900.
        File.WriteAllText(Path.Combine(Application.dataPath, "ProjectsData", "7.txt"), "7^1^2^3^Short^com.s^a^b^c^5^2^1^2");
        ProjectSelector.LoadProjectData();
        // ItemsId is still the "4" set before the save, since neither the spoiling nor either load
        // changed it.
        Assert.Equal(("Short", "4", "1", 900, "1"), (p.ProductName, p.ItemsId, p.PathId, p.MaxLevels, p.GuiType));

        // No 8.txt exists in this folder, so the load finds nothing and the name read from 7.txt
        // stays.
        p.ProjectId = 8;
        ProjectSelector.LoadProjectData();
        Assert.Equal("Short", p.ProductName);
    }

    [Fact]
    public void PackageFindLogsTheLineOfTheAppWithThePackage()
    {
        var p = Selector();
        // The two files differ only in id, name and package, so the logged line shows which one
        // matched.
        File.WriteAllText(Path.Combine(Application.dataPath, "ProjectsData", "1.txt"), "1^1^1^1^One^com.one^a^b^c^1^1");
        File.WriteAllText(Path.Combine(Application.dataPath, "ProjectsData", "2.txt"), "2^1^1^1^Two^com.two^a^b^c^1^1");
        p.PackageFind = "com.two";

        ProjectSelector.PackageFindM();

        // The find writes the whole matching line, unparsed, as the last log line.
        Assert.Equal("2^1^1^1^Two^com.two^a^b^c^1^1", Debug.Lines[Debug.Lines.Count - 1]);
    }

    [Fact]
    public void TheDescriptionNamesTheGame()
    {
        var p = Selector();

        ProjectSelector.CreateDescription();
        Assert.Contains("Bubble Pop", Debug.Lines[Debug.Lines.Count - 1]);

        p.CurrentGameType = ProjectSelector.GameType.BrickShooter;
        ProjectSelector.CreateDescription();
        // For BrickShooter the logged description is an empty string.
        Assert.Equal("", Debug.Lines[Debug.Lines.Count - 1]);
    }

    [Fact]
    public void TheScreenshotSceneShowsOneTitleInTwoColourSetsAndOneBoardSet()
    {
        // Uses the BlockBlast screenshot scene directly, without Selector.
        Harness.Start("BlockBlast", "ScreenShots");
        var creator = Harness.Find<ScreenShotCreator>("ScreenShotCreator");
        for (int shot = 0; shot < 2; shot++)
        {
            // Each set of the test flag builds one shot; two rounds check the choice twice.
            Harness.Run("set ScreenShotCreator ScreenShotCreator test true");
            var titles = creator.TextsParent.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
            Assert.Single(titles);
            Assert.Single(creator.SetsParent.Cast<Transform>(), t => t.gameObject.activeSelf);
            // The shown title's A and B front texts must differ in colour.
            Assert.NotEqual(titles[0].Find("Afront").GetComponent<Text>().color, titles[0].Find("Bfront").GetComponent<Text>().color);
        }
        Harness.Run("wait 1");
        var tiles = creator.SetsParent.GetComponentsInChildren<BlockBlast.Tile>(true);
        // After a second, the shown board's first and third tiles share a colour and the second
        // has another.
        Assert.NotEqual(tiles[0].TileImage.color, tiles[1].TileImage.color);
        Assert.Equal(tiles[0].TileImage.color, tiles[2].TileImage.color);
    }

    [Fact]
    public void AnotherAppSavesLoadsAndFindsItsSettings()
    {
        // Runs on the app's own data folder, not a temp one; the save lands in 4.txt with the same
        // text as Resources/config.txt.
        Harness.Start("BrickShooter", "Boot");
        var config = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "config.txt"));

        // Save, spoil the name, load, then find by package, all in one run of host commands.
        Harness.Run("call ProjectSelector ProjectSelector SaveProjectData", "set ProjectSelector ProjectSelector ProductName x", "call ProjectSelector ProjectSelector LoadProjectData",
                    "set ProjectSelector ProjectSelector PackageFind com.factory.brickshooter", "call ProjectSelector ProjectSelector PackageFindM");

        Assert.Equal(config, File.ReadAllText(Path.Combine(Application.dataPath, "ProjectsData", "4.txt")));
        Assert.Equal("Brick Shooter", ProjectSelector.instance.ProductName);
        // The find logs the config's line without its surrounding whitespace.
        Assert.Equal(config.Trim(), Debug.Lines[Debug.Lines.Count - 1]);
    }
}
