// Stand-in for the Unity engine, not the engine: coroutines and the frame loop, the application
// settings, the log, PlayerPrefs and the device id, with only the members that src/, the example
// and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine at once up to its first yield; the frame loop resumes it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            EngineLoop.Step(this, routine);
        }
    }

    /// <summary>
    /// Not a Unity class: the engine's frame loop, run by the host's part (the example, the tests).
    /// </summary>
    public static class EngineLoop
    {
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();

        internal static readonly List<Action> messages = new List<Action>();

        internal static readonly List<GameObject> destroyed = new List<GameObject>();

        /// <summary>
        /// Runs one frame: the messages sent since the last frame, then each routine that was
        /// waiting (after a yield of null or of a WWW, which is done by then), then the end of the
        /// frame, where destroyed objects go. Returns whether anything is still pending.
        /// </summary>
        public static bool RunFrame()
        {
            foreach (Action message in Take(messages))
            {
                try
                {
                    message();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
            }

            foreach (var (owner, routine) in routines.ToArray())
            {
                Step(owner, routine);
            }

            foreach (GameObject go in Take(destroyed))
            {
                GameObject.live.Remove(go);
                routines.RemoveAll(r => r.owner.gameObject == go);
            }

            return routines.Count + messages.Count + destroyed.Count > 0;
        }

        /// <summary>
        /// Not a Unity member: a scene load, which destroys every object that is not kept by
        /// DontDestroyOnLoad.
        /// </summary>
        public static void LoadScene()
        {
            destroyed.AddRange(GameObject.live.FindAll(go => !go.keptOnLoad));
        }

        /// <summary>
        /// Runs the routine to its next yield. It stays while it has one; one that throws is logged
        /// and dropped, as in Unity.
        /// </summary>
        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                more = false;
            }

            int index = routines.FindIndex(r => r.routine == routine);
            if (more && index < 0)
            {
                routines.Add((owner, routine));
            }
            else if (!more && index >= 0)
            {
                routines.RemoveAt(index);
            }
        }

        static T[] Take<T>(List<T> list)
        {
            T[] taken = list.ToArray();
            list.Clear();
            return taken;
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
    }

    /// <summary>
    /// Set by the host's part, as the engine sets them on start.
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static bool isEditor { get; set; }

        public static string dataPath { get; set; } = Environment.CurrentDirectory;

        public static string streamingAssetsPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "StreamingAssets");

        public static string persistentDataPath { get; set; } = Path.GetTempPath();

        public static string unityVersion { get; set; } = "stand-in";
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// The strings last across runs, in one small file under Application.persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Read()
        {
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static string GetString(string key, string defaultValue)
        {
            return Read().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }
}
