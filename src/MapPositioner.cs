using UnityEngine;

/// <summary>
/// Lays out the map: one LevelButton per level, from 1 to MaxLevelAvialable(), climbing the path.
/// MaxLevel is the highest level won (PlayerPrefs "mlc").
/// </summary>
public class MapPositioner : MonoBehaviour
{
    public static MapPositioner instance;
    /// <summary>
    /// The map's path colour; the games' ReferanceHandlers read it in Awake to colour the tiles.
    /// </summary>
    public static Color CurrentPathColor = new Color(0.55f, 0.35f, 0.85f);

    public int MaxLevel;
    public Color PathColor = new Color(0.55f, 0.35f, 0.85f);
    public LevelButton LevelButtonPrefab;
    public Transform Content;
    public float Spacing = 1.5f;
    public float Sway = 1.5f;

    void Awake()
    {
        instance = this;
        CurrentPathColor = PathColor;
        MaxLevel = PlayerPrefs.GetInt(Keys.MaxLevelCompleded);
    }

    void Start()
    {
        for (int i = 1; i <= MaxLevelAvialable(); i++)
        {
            var button = Instantiate(LevelButtonPrefab, Content);
            button.name = "Level" + i;
            button.transform.localPosition = new Vector3(Mathf.Sin(i * 0.9f) * Sway, i * Spacing, 0);
            button.SetLevel(i);
        }
    }

    /// <summary>
    /// The app's levels: level files from 1 up to the first missing one, at most
    /// ProjectSelector.MaxLevels.
    /// </summary>
    public static int MaxLevelAvialable()
    {
        int count = 0;
        while (count < ProjectSelector.instance.MaxLevels && Resources.Load("Json/level" + (count + 1)) != null)
        {
            count++;
        }
        return count;
    }
}
