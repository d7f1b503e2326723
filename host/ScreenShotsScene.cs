// The screenshot scene of the factory tools: titles and BlockBlast board sets, coloured for a
// store screenshot.
using System.Linq;
using BlockBlast;
using BBReferanceHandler = BlockBlast.ReferanceHandler;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Three titles (Afront, Aback, Bfront, Bback) and two 3x3 board sets, all hidden until ScreenShotCreator shows one of each.</summary>
    public static void ScreenShots()
    {
        MainCamera();
        var prefabs = Go("Prefabs");
        BlockBlastReferences(prefabs.transform);
        var creator = Add<ScreenShotCreator>("ScreenShotCreator");
        var sets = new[] { Color.red, Color.yellow, Color.green, Color.blue, Color.white, Color.black };
        foreach (var (f, i) in typeof(ScreenShotCreator).GetFields().Where(f => f.Name.StartsWith("ColorSet")).Select((f, i) => (f, i)))
            f.SetValue(creator, new[] { sets[i], sets[(i + 1) % 6], sets[(i + 2) % 6] });
        creator.TextsParent = Go("Texts").transform;
        for (int t = 0; t < 3; t++)
        {
            var title = Go("Title" + t, creator.TextsParent);
            foreach (var part in new[] { "Afront", "Aback", "Bfront", "Bback" })
                Label(part, title.transform, (part[0] == 'A' ? "Puzzle " : "Blast ") + t).gameObject.AddComponent<Outline>();
            title.SetActive(false);
        }
        creator.SetsParent = Go("Sets").transform;
        for (int s = 0; s < 2; s++)
        {
            var set = Go("Set" + s, creator.SetsParent);
            for (int i = 0; i < 9; i++)
            {
                var tile = SpriteObject("Tile", set.transform, i % 3 * 80, i / 3 * 80);
                tile.gameObject.AddComponent<Tile>().TileImage = tile;
            }
            set.SetActive(false);
        }
        prefabs.SetActive(false);
    }
}
