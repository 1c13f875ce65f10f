// Stands in for the Unity engine: its player's frame loop, time, input, maths and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        // The builder the host registers for each build index, as the editor's scenes.
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        internal static int sceneToLoad = -1;
        internal static bool quitting;

        // Takes a GameObject and its children out of the scene, as a prefab or a resource.
        public static GameObject Asset(GameObject asset)
        {
            scene.Remove(asset);
            foreach (Transform child in asset.transform) Asset(child.gameObject);
            return asset;
        }

        // Runs one frame with the keys held; false when Application.Quit() was called in it.
        public static bool Frame(float deltaTime, params KeyCode[] keys)
        {
            Input.before = Input.held;
            Input.held = keys;
            Time.time += deltaTime * Time.timeScale;
            var behaviours = scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            // Behaviours on inactive objects get Awake too, unlike Unity, which calls it only once
            // the object is active.
            foreach (var b in behaviours) if (awoken.Add(b)) Call(b, "Awake");
            foreach (var b in behaviours) if (Runs(b) && started.Add(b)) Call(b, "Start");
            foreach (var b in behaviours) if (Runs(b)) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (c.owner == null || Time.time >= c.until && !c.Step()) coroutines.Remove(c);
            foreach (var o in doomed) Kill(o);
            doomed.Clear();
            if (sceneToLoad >= 0)
            {
                foreach (var g in scene.ToArray()) Kill(g);
                coroutines.Clear();
                SceneManagement.SceneManager.active = sceneToLoad;
                sceneToLoad = -1;
                scenes[SceneManagement.SceneManager.active]();
            }
            bool running = !quitting;
            quitting = false;
            return running;
        }

        /// <summary>
        /// Checks only the object's own flag, unlike Unity, which also needs every parent to be
        /// active.
        /// </summary>
        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeSelf;

        static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                scene.Remove(g);
                g.transform.parent = null;
                foreach (var c in g.components) c.destroyed = true;
                foreach (Transform child in g.transform) Kill(child.gameObject);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float half = angle * MathF.PI / 360, length = MathF.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            float s = MathF.Sin(half) / length;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)MathF.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { A, D, S, W, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        internal static KeyCode[] held = { }, before = { };
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }

    public static class Time
    {
        // Scaled time since the start: it stops while timeScale is 0.
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Player.quitting = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static int active;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        // Loads at the end of the frame: every scene object dies and the scene is built again.
        public static void LoadScene(int sceneBuildIndex) => Player.sceneToLoad = sceneBuildIndex;
    }
}
