// The scenes, built in code: each method creates the objects and components its scene holds and
// sets their inspector fields. Each registers under the name the code loads it by.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>
    /// Fills Engine.Scenes from every public static parameterless void method of Scenes in any of
    /// its partial files, keyed by method name. The kit helpers below are private, so GetMethods,
    /// which lists only public methods, skips them.
    /// </summary>
    public static void Register()
    {
        // Cleared first so that calling Register again leaves no stale entries.
        Engine.Scenes.Clear();
        foreach (var m in typeof(Scenes).GetMethods())
            if (m.IsStatic && m.ReturnType == typeof(void) && m.GetParameters().Length == 0 && m.Name != nameof(Register))
                Engine.Scenes[m.Name] = (Action)Delegate.CreateDelegate(typeof(Action), m);
    }

    // ---- the kit the scenes are built with ----

    static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        // Parenting without keeping world position makes x and y below local to the parent.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// Creates a named object and returns the component added to it.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component =>
        Go(name, parent, x, y).AddComponent<T>();

    static SpriteRenderer SpriteObject(string name, Transform parent, float x = 0, float y = 0, float w = 1, float h = 1)
    {
        var s = Add<SpriteRenderer>(name, parent, x, y);
        // The sprite is a blank w by h sprite named after the object.
        s.sprite = Art.Blank(name, w, h);
        return s;
    }

    static Camera MainCamera(float size = 5)
    {
        var c = Add<Camera>("Main Camera", null, 0, 0);
        c.orthographicSize = size;
        // Tagged so that Camera.main, which looks the camera up by this tag, finds it.
        c.tag = "MainCamera";
        return c;
    }

    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float w = 1, float h = 1)
    {
        // Built with a RectTransform, so the cast below always holds.
        var g = new GameObject(name, typeof(RectTransform));
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)g.transform).sizeDelta = new Vector2(w, h);
        return g;
    }

    static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        var t = Ui(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0)
    {
        var g = Ui(name, parent, x, y);
        var img = g.AddComponent<Image>();
        // The image gives the button something to draw, and it becomes the button's target
        // graphic.
        img.sprite = Art.Blank(name);
        var b = g.AddComponent<Button>();
        b.targetGraphic = img;
        // A null onClick leaves the button with no listener.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }
}
