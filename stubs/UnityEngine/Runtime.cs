// Stand-in for the Unity 4.6 engine (UnityEngine): time, input, screen, application, player prefs,
// sound volume, logging, the Social leaderboard and the coroutine waits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1, deltaTime, realtimeSinceStartup;
        public static int frameCount;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static string key;
        internal static int keyFrame = -1, mouseFrame = -1;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(string name) => keyFrame == Time.frameCount && key == name;
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
        /// <summary>
        /// Only button 0 can ever report a press in this stub, while Unity also reports buttons 1
        /// and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseFrame == Time.frameCount;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 in this stub; Unity reports the real screen or
        /// window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum SystemLanguage { English, French, Unknown }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// This stub gives the current working directory, whereas Unity gives the folder of the
        /// game's data files.
        /// </summary>
        public static string dataPath => Directory.GetCurrentDirectory();

        /// <summary>The language of the machine's culture (LANG=fr_FR.UTF-8 gives French).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                var language = culture.IsNeutralCulture ? culture : culture.Parent;
                return Enum.TryParse(language.EnglishName, out SystemLanguage found) ? found : SystemLanguage.Unknown;
            }
        }

        public static void LoadLevel(int index) => Engine.level = index;

        /// <summary>Ends the run; as on a device, the player prefs are written on quitting.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Kept in memory; Save writes them to a file beside the program, which the next run reads.</summary>
    public static class PlayerPrefs
    {
        static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, object> prefs = File.Exists(file)
            ? File.ReadLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[1], p => p[0] == "int" ? (object)int.Parse(p[2]) : p[2])
            : new Dictionary<string, object>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static string GetString(string key) => prefs.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
        public static void Save() => File.WriteAllLines(file, prefs.Select(p => (p.Value is int ? "int\t" : "string\t") + p.Key + "\t" + p.Value));
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    /// <summary>A local board: each board keeps its best score.</summary>
    public static class Social
    {
        static Dictionary<string, long> boards = new Dictionary<string, long>();

        public static ILeaderboard CreateLeaderboard() => new Leaderboard();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            boards[board] = Math.Max(score, boards.GetValueOrDefault(board));
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (var board in boards)
                Console.WriteLine("Leaderboard " + board.Key + ": best " + board.Value);
        }

        class Leaderboard : ILeaderboard
        {
            public string id { get; set; }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILeaderboard
    {
        string id { get; set; }
    }
}
