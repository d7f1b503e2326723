// Starts the host's scenes for a test, with PlayerPrefs in a fresh temp folder, and drives them
// with the host's own commands.
using System;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    public static string Start(string game, string scene)
    {
        var prefs = Path.Combine(Path.GetTempPath(), "factory-tests", Guid.NewGuid().ToString("N"));
        Debug.Echo = false;
        Host.Start(game, scene, prefs);
        return prefs;
    }

    /// <summary>Runs host commands and returns what they printed.</summary>
    public static string Run(params string[] commands)
    {
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { foreach (var c in commands) Host.Run(c); }
        finally { Console.SetOut(old); }
        return sw.ToString();
    }

    public static T Find<T>(string name) => Host.Find(name).GetComponent<T>();
}
