using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the game's sounds by name. Mute is kept in PlayerPrefs "mute" and shown on every
/// registered mute button.
/// </summary>
public class Audio : MonoBehaviour
{
    public static Audio instance;
    public Sprite SoundOn;
    public Sprite SoundOff;
    public string LastSound;

    List<Button> muteButtons = new List<Button>();

    void Awake()
    {
        instance = this;
    }

    public void playSound(string soundName)
    {
        if (PlayerPrefs.GetInt("mute") == 1)
            return;
        LastSound = soundName;
        Debug.Log("[Audio] " + soundName);
    }

    public void RegisterToMute(Button button)
    {
        muteButtons.Add(button);
        ShowMute();
    }

    public void MuteButton()
    {
        PlayerPrefs.SetInt("mute", PlayerPrefs.GetInt("mute") == 1 ? 0 : 1);
        ShowMute();
    }

    void ShowMute()
    {
        muteButtons.RemoveAll(b => b == null);
        foreach (var b in muteButtons)
            b.image.sprite = PlayerPrefs.GetInt("mute") == 1 ? SoundOff : SoundOn;
    }
}
