// Stand-in for the engine (not the real UnityEngine): Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, WWW, AsyncOperation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static double realNow;
        static float delta, unscaledDelta;

        public static float deltaTime { get { return delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Fixed at 0.02 with no setter, while Unity lets this value be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        /// <summary>
        /// This clock moves only by the steps given to Advance, not by the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)realNow; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            delta = dt * timeScale;
            realNow += dt;
        }

        internal static void Reset()
        {
            realNow = 0;
            delta = unscaledDelta = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    // Fed by the host; what is set lasts for the next frame run.
    public static class Input
    {
        static Vector2[] touches = new Vector2[0];
        static readonly List<KeyCode> keysUp = new List<KeyCode>();

        public static int touchCount { get { return touches.Length; } }
        /// <summary>
        /// Only the position is filled in, while Unity's touch also carries its phase, finger id
        /// and deltas.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch { position = touches[index] }; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static void SetTouches(params Vector2[] screenPositions) { touches = screenPositions; }
        public static void SetKeyUp(KeyCode key) { keysUp.Add(key); }

        internal static void Clear() { touches = new Vector2[0]; keysUp.Clear(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Application
    {
        static string dataPath = Path.Combine(AppContext.BaseDirectory, "save");

        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always reports a Linux player, whatever the host is.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string identifier { get; set; } = "";
        public static bool quitRequested { get; set; }

        // The folder exists once asked for, as on a device.
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            // Unity's persistentDataPath is read-only; the setter exists only here.
            set { dataPath = value; }
        }

        // From the LANG environment variable.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                if (lang.StartsWith("zh_CN")) return SystemLanguage.ChineseSimplified;
                if (lang.StartsWith("zh_TW")) return SystemLanguage.ChineseTraditional;
                if (lang.StartsWith("zh")) return SystemLanguage.Chinese;
                if (lang.StartsWith("ja")) return SystemLanguage.Japanese;
                if (lang.StartsWith("ru")) return SystemLanguage.Russian;
                if (lang.StartsWith("pt")) return SystemLanguage.Portuguese;
                return SystemLanguage.English;
            }
        }

        /// <summary>
        /// Only prints the address, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
        /// <summary>
        /// Only prints and raises quitRequested, while a Unity player closes the application.
        /// </summary>
        public static void Quit() { Console.WriteLine("[quit]"); quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
    }

    // Kept in <persistentDataPath>/playerprefs.txt, one "kind key value" line each (escaped), written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;

        static Dictionary<string, object> Data
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (data != null && loadedFrom == dir) return data;
                data = new Dictionary<string, object>();
                loadedFrom = dir;
                string file = Path.Combine(dir, "playerprefs.txt");
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string value = Uri.UnescapeDataString(p[2]);
                        data[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                            : p[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                    }
                return data;
            }
        }

        /// <summary>
        /// Each setter rewrites the file at once, while Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Data[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Data[key] = value; Save(); }
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteAll() { Data.Clear(); Save(); }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> e in Data)
            {
                string kind = e.Value is int ? "i" : e.Value is float ? "f" : "s";
                string value = e.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(e.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(e.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerprefs.txt"), sb.ToString());
        }

        internal static void Drop() { data = null; loadedFrom = null; }
    }

    // Loads from <AppContext.BaseDirectory>/Resources: a .png as Sprite, a .wav as AudioClip.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            Object asset = null;
            if (typeof(T).IsAssignableFrom(typeof(Sprite)) && File.Exists(file + ".png"))
                asset = new Sprite { name = name };
            else if (typeof(T).IsAssignableFrom(typeof(AudioClip)) && File.Exists(file + ".wav"))
                asset = new AudioClip(name, WavLength(File.ReadAllBytes(file + ".wav")));
            return (T)asset;
        }

        // Seconds: data chunk bytes / byte rate of the fmt chunk.
        static float WavLength(byte[] d)
        {
            int byteRate = 0;
            for (int pos = 12; pos + 8 <= d.Length;)
            {
                string id = Encoding.ASCII.GetString(d, pos, 4);
                int size = BitConverter.ToInt32(d, pos + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(d, pos + 16);
                else if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0;
                pos += 8 + size + (size & 1);
            }
            return 0;
        }
    }

    // Fetches at once: file:// from disk (query string ignored), http(s):// with HttpClient.
    public class WWW
    {
        static readonly HttpClient http = new HttpClient();

        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>
        /// The whole fetch blocks inside the constructor, while Unity's WWW downloads in the
        /// background and is polled or yielded on.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    string path = url.Substring("file://".Length);
                    int query = path.IndexOf('?');
                    if (query >= 0) path = path.Substring(0, query);
                    bytes = File.ReadAllBytes(path);
                }
                else
                {
                    HttpResponseMessage response = http.GetAsync(url).GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode) bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
