using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game type's hooks, added by ProjectSelector for its CurrentGameType: playing a level
/// records it where that game reads it and opens the game's scene.
/// </summary>
public abstract class OverRideEvents : MonoBehaviour
{
    public static OverRideEvents instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// button is the map's level button, null when a builder or a bot plays the level.
    /// </summary>
    public abstract void OnPressedPlayLevelButton(int level, JSONClass json, LevelButton button);
}
