// Stand-in for the Unity engine's services: time, application, input, logging, random numbers,
// resources, player prefs, JSON, the web request and the plain physics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Step(float dt)
        {
            frameCount++;
            // There is no time scale or maximumDeltaTime cap, so both deltas are always exactly
            // the step given, where Unity caps deltaTime.
            deltaTime = unscaledDeltaTime = dt;
            time += dt;
        }

        internal static void Reset() { time = deltaTime = unscaledDeltaTime = 0; frameCount = 0; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        public static string persistentDataPath
        {
            get
            {
                // Unity has no such override and builds this path from the player settings.
                return Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cynevik");
            }
        }

        /// <summary>Destroys all but DontDestroyOnLoad objects and builds the named scene at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }

        public static void Quit()
        {
            Engine.quit = true;
            Engine.Print("quit");
        }
    }

    /// <summary>Fed by the start program: axes hold their value, a key is down for one frame.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> pressed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// An axis never set gives 0 here; Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0; }
        /// <summary>
        /// Any name is accepted here; Unity throws for an unknown key name.
        /// </summary>
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void PressKey(string name) { pressed.Add(name); }

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() { down.Clear(); }
        internal static void Reset() { axes.Clear(); pressed.Clear(); down.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }

        public static void LogException(Exception exception)
        {
            Engine.errors.Add(exception.ToString());
            Console.Error.WriteLine(exception);
        }

        // Nothing to draw on.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Nothing to draw on.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>Seeded, so runs repeat.</summary>
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive); }
        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned, while Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Unlike Unity's, this also fills public properties and accepts UnityEngine.Object types.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    /// <summary>Reads an asset from the project's data files: Resources/NAME.json beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            var asset = JsonUtility.FromJson<T>(File.ReadAllText(file));
            asset.name = path;
            return asset;
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, so a saved value is there on the next start.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { return Values.TryGetValue(key, out var v) ? v : ""; }
        public static void SetString(string key, string value) { Values[key] = value; }

        /// <summary>
        /// Only this call writes the file; Unity also saves on quit, but Quit here does not.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(Values));
        }

        internal static void Reload() { values = null; }
    }

    /// <summary>A real HTTP GET. The frame that waits for it blocks until the answer is in (at most
    /// ten seconds), so a fetch takes one frame however fast the frames run.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<string> task;

        public WWW(string url) { task = client.GetStringAsync(url, cancel.Token); }

        public bool isDone { get { return task.IsCompleted; } }
        public string text { get { return task.IsCompletedSuccessfully ? task.Result : ""; } }
        /// <summary>Null unless the finished request failed; then why it failed.</summary>
        public string error
        {
            get
            {
                if (!task.IsCompleted || task.IsCompletedSuccessfully)
                    return null;
                return task.IsCanceled ? "The request was cancelled." : task.Exception.InnerException.Message;
            }
        }

        /// <summary>Stops the request if it still runs and frees what it holds.</summary>
        public void Dispose()
        {
            cancel.Cancel();
            cancel.Dispose();
        }

        public override bool keepWaiting
        {
            get
            {
                ((IAsyncResult)task).AsyncWaitHandle.WaitOne(10000);
                return !task.IsCompleted;
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    /// <summary>Plain physics: rigidbodies move by their velocity under gravity, and a trigger
    /// contact between overlapping spheres calls OnTriggerEnter once on both objects.</summary>
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Only OnTriggerEnter is sent, never Stay or Exit as in Unity, and sphere radii ignore
        /// transform scale and have no center offset.
        /// </summary>
        internal static void Step(float dt)
        {
            var colliders = new List<SphereCollider>();
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components)
                    {
                        if (c is Rigidbody rb && !rb.isKinematic)
                        {
                            rb.velocity += gravity * dt;
                            rb.transform.position += rb.velocity * dt;
                        }
                        else if (c is SphereCollider sc)
                            colliders.Add(sc);
                    }

            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || (Attached(a) == null && Attached(b) == null))
                        continue;
                    if ((a.transform.position - b.transform.position).magnitude >= a.radius + b.radius)
                        continue;
                    touching.Add((a, b));
                    if (contacts.Contains((a, b)))
                        continue;
                    Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
                }
            contacts.Clear();
            contacts.UnionWith(touching);
        }

        static Rigidbody Attached(Collider c)
        {
            for (var t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody>() is Rigidbody rb)
                    return rb;
            return null;
        }
    }
}
