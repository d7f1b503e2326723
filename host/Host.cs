// The host's part of the engine: the app's folders, the typed commands that drive the frame loop
// and the input, and the screen print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// The help command prints this text, and error messages for bad input point to it.
    /// </summary>
    public const string Help =
@"frames [N]                  advance N frames (default 1)
wait S                      advance S seconds of game time
down X Y | move X Y | up X Y   press, move or release the mouse at world point (X, Y); one frame each
tap X Y                     down, a frame, up, a frame
click NAME                  click the active button on the object NAME (its onClick runs)
type NAME TEXT              type TEXT into the input field on NAME
toggle NAME on|off          set the toggle on NAME
key KEY down|up             hold or release a key (LeftShift, RightShift)
set OBJ COMPONENT FIELD VALUE      set an inspector field, as the editor does
call OBJ COMPONENT METHOD [ARG...] call a method, as an editor menu does
print [NAME]                print the screen (or what lies under NAME)
help                        this list
quit                        save and quit";

    /// <summary>
    /// Quitting is set by Quit and cleared again by Start.
    /// </summary>
    public static bool Quitting { get; private set; }
    /// <summary>
    /// Root is worked out once, when Host is first used.
    /// </summary>
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        // This climbs from the working folder, then from the app's base folder, and takes the
        // first ancestor that holds both a host and a src folder. If neither search finds one, the
        // working folder is used.
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(System.IO.Path.Combine(d.FullName, "host")) && Directory.Exists(System.IO.Path.Combine(d.FullName, "src")))
                    return d.FullName;
        return Directory.GetCurrentDirectory();
    }

    /// <summary>Opens the app whose data is assets/&lt;game&gt; in the given scene.</summary>
    public static void Start(string game, string scene, string persistentPath)
    {
        // Start clears the engine, the log lines and the pending requests before anything else, so
        // a second Start does not mix with the first.
        Engine.Reset();
        Debug.Lines.Clear();
        Application.Requests.Clear();
        Quitting = false;
        Application.dataPath = System.IO.Path.Combine(Root, "assets", game);
        // The argument wins over the environment variable, which wins over a per-game folder under
        // local application data.
        Application.persistentDataPath = persistentPath ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PuzzleFactory", game);
        var config = System.IO.Path.Combine(Application.dataPath, "Resources", "config.txt");
        // The bundle id a build of this app gets: its package (config field 5).
        Application.bundleIdentifier = File.Exists(config) ? File.ReadAllText(config).Split('^')[5] : "com.factory.game";
        // The promotion server's address points at the stand-in's folder on this machine.
        WWW.Servers["https://promo-server.example"] = Environment.GetEnvironmentVariable("PROMO_SERVER_DIR")
            ?? System.IO.Path.Combine(Root, "stubs", "PromoServer");
        // Scenes are registered before the load, and one frame runs afterwards, so the scene's
        // first update has run before any command arrives.
        Scenes.Register();
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    public static void Quit()
    {
        // Prefs are saved before Quitting is raised, so whatever checks Quitting finds the save
        // already done.
        PlayerPrefs.Save();
        Quitting = true;
    }

    /// <summary>Runs one typed command; what it shows goes to standard output.</summary>
    public static void Run(string line)
    {
        // The line is split on spaces with empty pieces dropped. Blank lines and lines starting
        // with '#' do nothing.
        var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        try
        {
            // The raw line is passed along too, because type needs its text with the spaces kept.
            Execute(a, line);
        }
        catch (Exception e)
        {
            // as in Unity, an exception is shown and the next command runs
            var bad = e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidCastException || e is OverflowException;
            // Exceptions thrown inside reflected calls arrive wrapped in
            // TargetInvocationException, so the inner message is shown. Parse, index and argument
            // errors get the help hint.
            Console.WriteLine("? " + line.Trim() + ": " + (e is TargetInvocationException ? e.InnerException : e).Message + (bad ? " (help lists the commands)" : ""));
        }
        // This runs after the command, whether it threw or not. Requests is cleared only in Start,
        // so once "Quit" is there, every later command quits again.
        if (Application.Requests.Contains("Quit")) Quit();
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same whatever the machine's locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Execute(string[] a, string line)
    {
        switch (a[0])
        {
            // A count of 0 or less runs no frames.
            case "frames": for (int i = a.Length > 1 ? int.Parse(a[1]) : 1; i > 0; i--) Engine.Frame(); break;
            case "wait": Engine.RunSeconds(F(a[1])); break;
            case "down": Mouse(a, true); break;
            case "move": Mouse(a, null); break;
            case "up": Mouse(a, false); break;
            // Tap is two Mouse calls at the same point, so it takes two frames.
            case "tap": Mouse(a, true); Mouse(a, false); break;
            case "click":
                var b = Find(a[1])?.GetComponent<Button>();
                // A missing, inactive, non-interactable or zero-scaled button prints a message
                // instead of throwing, and no frame runs.
                if (b == null || !b.gameObject.activeInHierarchy || !b.interactable || Hidden(b.gameObject)) { Console.WriteLine("no active button " + a[1]); break; }
                b.onClick.Invoke();
                Engine.Frame();
                break;
            case "type":
                var f = Find(a[1])?.GetComponent<InputField>() ?? throw new ArgumentException("no input field " + a[1]);
                // The text is everything after the second space. For example, "type Level 12 a"
                // sets "12 a", and a command with no text sets "".
                f.text = line.Trim().Split(' ', 3).Length > 2 ? line.Trim().Split(' ', 3)[2] : "";
                // onEndEdit is fired by hand, as when a user finishes typing.
                f.onEndEdit.Invoke(f.text);
                Engine.Frame();
                break;
            case "toggle":
                var t = Find(a[1])?.GetComponent<Toggle>() ?? throw new ArgumentException("no toggle " + a[1]);
                // Any word other than "on" switches the toggle off.
                t.isOn = a[2] == "on";
                Engine.Frame();
                break;
            // The key name must match a KeyCode name exactly. Any state other than "down" releases
            // the key.
            case "key": Input.SetKey(Enum.Parse<KeyCode>(a[1]), a[2] == "down"); Engine.Frame(); break;
            case "set": Set(a); break;
            case "call": Call(a); break;
            case "print": Console.Write(Screen(a.Length > 1 ? a[1] : null)); break;
            case "help": Console.WriteLine(Help); break;
            case "quit": Quit(); break;
            default: throw new ArgumentException("unknown command");
        }
    }

    static void Mouse(string[] a, bool? press)
    {
        var p = new Vector3(F(a[1]), F(a[2]), 0);
        var cam = Camera.main;
        // The world point goes through the main camera; with no camera, the world coordinates are
        // used as the screen position.
        Input.mousePosition = cam != null ? cam.WorldToScreenPoint(p) : p;
        // Move passes null, so it repositions the mouse without changing the button.
        if (press != null) Input.SetMouseButton(0, press.Value);
        Engine.Frame();
    }

    /// <summary>The object by name or by the end of its path; an active one first.</summary>
    public static GameObject Find(string name)
    {
        // A name matches a whole path or a path's last segments. For example, "Menu" finds
        // "Canvas/Menu" but not "Canvas/MainMenu". The result is null when nothing matches.
        var all = Engine.Objects.Where(g => Path(g) == name || Path(g).EndsWith("/" + name)).ToList();
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
    }

    static Component Component(string[] a)
    {
        var g = Find(a[1]) ?? throw new ArgumentException("no object " + a[1]);
        // The component is matched on its simple type name, without the namespace, and the first
        // match wins.
        return g.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == a[2]) ?? throw new ArgumentException("no component " + a[2] + " on " + a[1]);
    }

    static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s);
        // Only "true", "1" and "on" give true; every other text gives false.
        if (t == typeof(bool)) return s == "true" || s == "1" || s == "on";
        // Numbers use the invariant culture, so "0.3" becomes a float of 0.3.
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static void Set(string[] a)
    {
        var c = Component(a);
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // Fields, including non-public ones, are tried before properties. The value is every
        // remaining word, joined by single spaces.
        var f = c.GetType().GetField(a[3], flags);
        var value = string.Join(" ", a.Skip(4));
        if (f != null) f.SetValue(c, Convert(value, f.FieldType));
        else
        {
            var p = c.GetType().GetProperty(a[3], flags) ?? throw new ArgumentException("no field " + a[3]);
            p.SetValue(c, Convert(value, p.PropertyType));
        }
        Engine.Frame();
    }

    static void Call(string[] a)
    {
        var c = Component(a);
        var args = a.Skip(4).ToArray();
        // The first method with that name and that number of parameters is taken, static or not,
        // and each argument is converted to its parameter's type.
        var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                 .FirstOrDefault(x => x.Name == a[3] && x.GetParameters().Length == args.Length) ?? throw new ArgumentException("no method " + a[3] + " with " + args.Length + " arguments");
        var ps = m.GetParameters();
        var r = m.Invoke(m.IsStatic ? null : c, args.Select((s, i) => Convert(s, ps[i].ParameterType)).ToArray());
        // A returned IEnumerator is started as a coroutine on the component. Any other non-null
        // result is printed, and a void method returns null, so it prints nothing.
        if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
        else if (r != null) Console.WriteLine(r);
        Engine.Frame();
    }

    /// <summary>Scaled to nothing: it shows nothing and takes no click.</summary>
    static bool Hidden(GameObject g) => g.transform.lossyScale.x == 0 || g.transform.lossyScale.y == 0;

    public static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>
    /// Each channel is clamped to 0–1, scaled by 255, rounded and written as two hex digits in RGBA
    /// order. For example, opaque red gives #FF0000FF.
    /// </summary>
    static string Hex(Color c) => "#" + string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)Math.Round(Mathf.Clamp01(v) * 255)).ToString("X2")));

    /// <summary>Every active object that shows something: its path, position, and text or sprite and colour.</summary>
    public static string Screen(string under = null)
    {
        var sb = new StringBuilder();
        sb.AppendLine("--- screen: " + Engine.ActiveScene + " at " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + "s");
        foreach (var g in Engine.Objects.Where(g => g.activeInHierarchy && !Hidden(g)))
        {
            // A "/" is added to both sides, so a name matches only where a segment ends. For
            // example, "StarBar" matches "Canvas/StarBar" and its children, but not
            // "Canvas/StarBars".
            if (under != null && !(Path(g) + "/").Contains(under + "/")) continue;
            var what = new List<string>();
            foreach (var c in g.GetComponents<Component>())
            {
                switch (c)
                {
                    // Only the listed drawing or input components count. A fill is shown only when
                    // it is below 1, and a TextMesh is listed without checking whether it is
                    // enabled.
                    case SpriteRenderer s when s.enabled && s.sprite != null: what.Add("sprite " + s.sprite.name + " " + Hex(s.color)); break;
                    case Image i when i.enabled: what.Add("image " + (i.sprite != null ? i.sprite.name : "-") + " " + Hex(i.color) + (i.fillAmount < 1 ? " fill " + i.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "")); break;
                    case Text t when t.enabled && t.text != "": what.Add("text \"" + t.text.Replace("\n", "\\n") + "\""); break;
                    case TextMesh tm when tm.text != "": what.Add("text \"" + tm.text.Replace("\n", "\\n") + "\""); break;
                    case InputField f: what.Add("input \"" + f.text + "\""); break;
                    case Toggle tg: what.Add("toggle " + (tg.isOn ? "on" : "off")); break;
                    case Button b: what.Add(b.interactable ? "button" : "button (disabled)"); break;
                }
            }
            // Objects with nothing to show are left out of the print.
            if (what.Count == 0) continue;
            var p = g.transform.position;
            // The position printed is the world position, to two decimals.
            sb.AppendLine(Path(g) + string.Format(CultureInfo.InvariantCulture, " ({0:F2}, {1:F2}) ", p.x, p.y) + string.Join(", ", what));
        }
        return sb.ToString();
    }
}
