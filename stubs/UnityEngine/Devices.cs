// Stand-in for the engine's platform, preferences, sound, particles, animation and line drawing:
// plain devices that keep their state and log what a player would hear or see happen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage { English, Korean, Unknown }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && c.Parent != c && !c.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
                return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// This stub always reports Android, whereas Unity reports the platform the game is
        /// actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static void Quit()
        {
            Engine.Log("[app] quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url) => Engine.Log("[app] open " + url);
    }

    /// <summary>Preferences kept in a JSON file (in memory when no file is set), written on each Set.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static string FilePath
        {
            get => file;
            set
            {
                file = value;
                values = new Dictionary<string, object>();
                if (file == null || !File.Exists(file)) return;
                foreach (KeyValuePair<string, JsonElement> kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                    values[kv.Key] = kv.Value.ValueKind == JsonValueKind.Number ? kv.Value.GetInt32() : (object)kv.Value.GetString();
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        static void Set(string key, object value)
        {
            values[key] = value;
            // Every Set here rewrites the whole file at once, whereas Unity writes preferences to
            // disk only on PlayerPrefs.Save or when the application quits.
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        static string Name(AudioClip c) => c == null ? "(none)" : c.name;

        public void Play()
        {
            isPlaying = true;
            Engine.Log("[audio] play " + Name(clip));
        }

        public void Stop()
        {
            isPlaying = false;
            Engine.Log("[audio] stop " + Name(clip));
        }

        public void PlayOneShot(AudioClip oneShot) => Engine.Log("[audio] oneshot " + Name(oneShot));
    }

    public class ParticleSystem : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// This stub's Clear does nothing, whereas Unity's Clear removes every live particle.
        /// </summary>
        public void Clear() { }
    }

    /// <summary>A trigger fires the clip events the host gave it: a method sent after a delay.</summary>
    public class Animator : MonoBehaviour
    {
        public readonly Dictionary<string, List<(string method, float delay)>> clipEvents = new Dictionary<string, List<(string, float)>>();
        readonly Queue<string> pending = new Queue<string>();

        public void SetTrigger(string name)
        {
            if (!clipEvents.TryGetValue(name, out var events)) return;
            foreach ((string method, float delay) in events.OrderBy(e => e.delay))
            {
                pending.Enqueue(method);
                Invoke(nameof(FireEvent), delay);
            }
        }

        void FireEvent() => gameObject.SendMessage(pending.Dequeue());
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; private set; }
        public GradientAlphaKey[] alphaKeys { get; private set; }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public class LineRenderer : Behaviour
    {
        Vector3 start, end;
        public float startWidth = 1, endWidth = 1;
        public Gradient colorGradient;
        public int sortingOrder;
        public void SetPosition(int index, Vector3 position) { if (index == 0) start = position; else end = position; }
        public Vector3 GetPosition(int index) => index == 0 ? start : end;
    }
}
