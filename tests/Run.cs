/*
 * Launches the game for the tests as a new process would: before each Host.Launch it writes back
 * every writable static field of the game and engine assemblies, captured once after running each
 * class constructor, and it points the console at a new Log. Tests then feed text commands to Host
 * and read its screen text back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, each time as a new launch of the program.</summary>
static class Run
{
    // Static fields as a new process has them, put back at each launch.
    static readonly (FieldInfo field, object value)[] initial = new[] { typeof(CamControl).Assembly, typeof(GameObject).Assembly }
        .SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); })
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    public static StringWriter Log = new StringWriter();

    public static CamControl Launch(bool keepPrefs = false)
    {
        // Reference values go back as the very objects captured, so a static collection keeps what
        // was added to it since; the prefs survive this way unless DeleteAll clears them.
        foreach (var (field, value) in initial)
            field.SetValue(null, value);
        if (!keepPrefs)
            PlayerPrefs.DeleteAll();
        Console.SetOut(Log = new StringWriter());
        Host.Launch();
        return Camera.main.GetComponent<CamControl>();
    }

    public static void Prefs(params (string key, object value)[] prefs)
    {
        // Everything is cleared first, so values from an earlier test never mix with the seeded
        // set.
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs)
            if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, (string)value);
    }

    /// <summary>Past the menu and the tutorial: a run that answers taps.</summary>
    public static CamControl Playing(params (string key, object value)[] prefs)
    {
        // FirstRunTutorial 1 skips the tutorial so that Play starts a run; added last, it
        // overrides the same key if a test passes one.
        Prefs(prefs.Append(("FirstRunTutorial", 1)).ToArray());
        Launch(true);
        Do("click Play", "wait 0.5");
        return Camera.main.GetComponent<CamControl>();
    }

    public static string Do(params string[] commands)
    {
        foreach (var command in commands)
            Host.Command(command);
        return Host.Screen();
    }

    /// <summary>
    /// Null when no CharacterControl is in the scene, as during the tutorial.
    /// </summary>
    public static Transform Pet => ((Component)Object.FindObjectOfType(typeof(CharacterControl)))?.transform;

    public static Transform[] Named(string name) => Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == name).ToArray();
}
