// Stand-in for the rest of the Unity engine that the game calls (UnityEngine.dll): input, the
// camera, logging, URLs, assets, audio (the speaker is standard output), PlayerPrefs and the
// Social leaderboard service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Input
    {
        private static bool s_clicked;
        private static bool s_down;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// True for the one frame after a click.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }

        /// <summary>
        /// The player's mouse: a click at a screen position, in pixels from the bottom left.
        /// </summary>
        public static void Click(Vector3 position)
        {
            mousePosition = position;
            s_clicked = true;
        }

        internal static void NextFrame()
        {
            s_down = s_clicked;
            s_clicked = false;
        }
    }

    /// <summary>
    /// An orthographic camera over a screen of pixelWidth by pixelHeight pixels.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1;
        public int pixelHeight = 1;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float halfWidth = orthographicSize * pixelWidth / pixelHeight;
            return new Vector3(centre.x + (position.x / pixelWidth * 2 - 1) * halfWidth, centre.y + (position.y / pixelHeight * 2 - 1) * orthographicSize, position.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        public static void OpenURL(string url) { Console.WriteLine("Opening " + url); }
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (Object obj in Object.s_live)
            {
                if (type.IsInstanceOfType(obj)) { found.Add(obj); }
            }
            return found.ToArray();
        }
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool ignoreListenerPause;
        public float maxDistance = 500;
        public AudioRolloffMode rolloffMode;

        public void Play() { Console.WriteLine("[sound] " + clip.name + " at volume " + volume.ToString(CultureInfo.InvariantCulture)); }

        // Standard output can't be silenced once written.
        public void Stop() { }
        public void Pause() { }
    }

    /// <summary>
    /// Kept in memory; Open reads them from a file and names it, and Save writes them there.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values = new Dictionary<string, string>();
        private static string s_path;

        public static void Open(string path)
        {
            s_path = path;
            if (!File.Exists(path)) { return; }
            foreach (string line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (split > 0) { s_values[line.Substring(0, split)] = line.Substring(split + 1); }
            }
        }

        public static void Save()
        {
            if (s_path == null) { return; }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> value in s_values) { lines.Add(value.Key + "=" + value.Value); }
            File.WriteAllLines(s_path, lines);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return s_values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { s_values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { s_values[key] = value.ToString(CultureInfo.InvariantCulture); }
    }

    public class LocalUser
    {
        public bool authenticated { get; private set; }

        /// <summary>
        /// Signs the one local user in.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    /// <summary>
    /// The leaderboard service: each board keeps its best score for this run.
    /// </summary>
    public static class Social
    {
        private static Dictionary<string, long> s_best = new Dictionary<string, long>();

        static Social() { localUser = new LocalUser(); }

        public static LocalUser localUser { get; private set; }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!s_best.TryGetValue(board, out best) || score > best) { s_best[board] = score; }
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Leaderboards:");
            foreach (KeyValuePair<string, long> board in s_best) { Console.WriteLine("  " + board.Key + ": " + board.Value); }
        }
    }
}
