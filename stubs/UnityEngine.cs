// Stand-in for the Unity engine, not Unity's own code: the members the game calls, a clock that the
// host steps with Engine.Step, and no renderer, physics or sound output. Objects keep what is set
// on them so that it can be read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class Object
    {
        string object_name;
        internal bool destroyed;

        public virtual string name { get { return object_name; } set { object_name = value; } }

        /// <summary>
        /// Destroys at once, where Unity waits until the end of the frame, so here the object
        /// compares equal to null on the very next line.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void Destroy(Object obj, float t) { Engine.Schedule(t, null, null, () => Engine.Destroy(obj)); }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool a_null = a is null || a.destroyed, b_null = b is null || b.destroyed;
            return a_null || b_null ? a_null && b_null : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active_self = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            var rt = new RectTransform();
            rt.gameObject = this;
            components.Add(rt);
            Engine.objects.Add(this);
        }

        // Every GameObject's transform is a RectTransform.
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active_self; } }
        public bool activeInHierarchy
        {
            get { return active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active_self) return;
            bool was_active = activeInHierarchy;
            // Behaviours whose enabled is off are gathered too and get OnDisable, which Unity
            // sends only to enabled ones.
            var disabled = was_active ? ActiveBehaviours() : new List<MonoBehaviour>();
            active_self = value;
            if (value) Engine.Activate(this);
            foreach (var mb in disabled) Engine.Call(mb, "OnDisable");
        }

        internal List<MonoBehaviour> ActiveBehaviours()
        {
            return GetComponentsInChildren<MonoBehaviour>().Where(mb => mb.awoken).ToList();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            // Public arrays, lists and strings start empty, as Unity's serializer leaves them.
            foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy) Engine.Awake(mb);
            }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool include_inactive)
        {
            if (!include_inactive && !activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (var child in transform.children.ToList()) child.gameObject.Collect(list, include_inactive);
        }

        /// <summary>
        /// Components without the method are skipped silently; Unity's default options log an error
        /// when no component receives the message.
        /// </summary>
        public void SendMessage(string method_name)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList()) Engine.Call(mb, method_name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string method_name) { gameObject.SendMessage(method_name); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string method_name, float time) { Engine.Schedule(time, this, method_name, null); }

        public void CancelInvoke(string method_name) { Engine.invokes.RemoveAll(i => i.target == this && i.method == method_name); }
    }

    public class Transform : Component
    {
        internal Transform parent_transform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // The world position only adds the parent's, ignoring parent rotation and scale, which
            // Unity applies to the local position.
            get { return parent_transform == null ? localPosition : parent_transform.position + localPosition; }
            set { localPosition = parent_transform == null ? value : value - parent_transform.position; }
        }

        public Transform parent { get { return parent_transform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            bool was_active = gameObject.activeInHierarchy;
            if (parent_transform != null) parent_transform.children.Remove(this);
            parent_transform = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
            if (!was_active) Engine.Activate(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        // Anchors sit at the parent's pivot, so the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>Bottom left, top left, top right, bottom right, around a centred pivot.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            var p = position;
            // Only this object's own scale counts here; Unity's world corners also take every
            // ancestor's scale and rotation.
            float w = sizeDelta.x * localScale.x / 2, h = sizeDelta.y * localScale.y / 2;
            corners[0] = new Vector3(p.x - w, p.y - h, p.z);
            corners[1] = new Vector3(p.x - w, p.y + h, p.z);
            corners[2] = new Vector3(p.x + w, p.y + h, p.z);
            corners[3] = new Vector3(p.x + w, p.y - h, p.z);
        }
    }

    /// <summary>The host's driver: stand-in only, Unity runs its own loop.</summary>
    public static class Engine
    {
        internal class Invocation { public float time; public MonoBehaviour target; public string method; public Action action; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        /// <summary>Runs one frame: clock, pending Starts, Updates, due Invokes, tweens.</summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            var list = behaviours.ToList();
            foreach (var mb in list)
            {
                if (Runs(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            }
            foreach (var mb in list)
            {
                if (Runs(mb) && mb.started) Call(mb, "Update");
            }
            Invocation due;
            while ((due = invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).FirstOrDefault()) != null)
            {
                invokes.Remove(due);
                if (due.action != null) due.action();
                else if (due.target != null) Call(due.target, due.method);
            }
            DG.Tweening.DOTween.Step(seconds);
        }

        /// <summary>Destroys every object and clears the clock, tweens and invokes.</summary>
        public static void Reset()
        {
            // As in Unity, an error in one object's OnDestroy is logged and the rest go on.
            foreach (var go in objects.ToList())
            {
                try { Destroy(go); }
                catch (Exception e) { Debug.Log(e); }
            }
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            DG.Tweening.DOTween.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static void Schedule(float delay, MonoBehaviour target, string method, Action action)
        {
            invokes.Add(new Invocation { time = Time.time + delay, target = target, method = method, action = action });
        }

        // As in Unity, OnEnable follows Awake when the object is still active.
        internal static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            if (!mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        // Parents before children; a component's own Awake may deactivate its object.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed || !go.activeInHierarchy) continue;
                // A behaviour whose enabled is off still gets OnEnable here, both through Awake
                // and in the branch below, where Unity calls it only on enabled behaviours.
                if (!mb.awoken) Awake(mb);
                else Call(mb, "OnEnable");
            }
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c, active);
                go.transform.SetParent(null, false);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                // Unity refuses to destroy a Transform and logs an error; here it is marked
                // destroyed but kept as the object's first component.
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
            {
                if (active) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            if (c is MonoBehaviour b) behaviours.Remove(b);
            c.destroyed = true;
        }

        /// <summary>Calls a method by name, private ones declared on base classes included.</summary>
        internal static void Call(MonoBehaviour mb, string method_name)
        {
            for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(method_name, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try { m.Invoke(mb, null); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                    return;
                }
            }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public void Set(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    /// <summary>Keeps its Euler angles as they were given.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
        /// <summary>
        /// Angles read back just as given, so -90 stays -90, where Unity's eulerAngles would give
        /// 270.
        /// </summary>
        public static Quaternion Euler(Vector3 v) { return new Quaternion { eulerAngles = v }; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Clamp(int v, int min, int max) { return Math.Clamp(v, min, max); }
        /// <summary>
        /// Math.Clamp throws when min is greater than max; Unity's Mathf.Clamp does not throw.
        /// </summary>
        public static float Clamp(float v, float min, float max) { return Math.Clamp(v, min, max); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static float value { get { return (float)random.NextDouble(); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here; Unity reports the size of the actual screen or window.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public enum SystemLanguage { English, French, German, Japanese, Spanish, Unknown }

    public static class Application
    {
        /// <summary>
        /// Always English here, where Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Unity builds this path from the platform and the project's company and product names.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "restaurant-game");
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Loads from the Resources folder copied beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Every type but TextAsset gives null here, though Unity also loads sprites, prefabs
            // and other assets.
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
        }
    }

    /// <summary>Public fields only, enums as numbers, as Unity's JsonUtility does.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers = { info =>
                {
                    foreach (var p in info.Properties.Where(p => p.AttributeProvider is PropertyInfo).ToList()) info.Properties.Remove(p);
                } }
            }
        };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so prefs are gone when the program ends, unlike Unity, which stores
        /// them on disk.
        /// </summary>
        static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }

    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public int particleCount;
        public void Play() { isPlaying = true; }
        public void Emit(int count) { particleCount += count; isPlaying = true; }
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true until Stop, even without a clip; in Unity, Play without a clip does
        /// not start playback, and a clip that is not looping turns isPlaying off when it ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>No scenes are loaded here: the host builds them. The active scene's name is kept.</summary>
    public static class SceneManager
    {
        static Scene active;
        public static void LoadScene(string name) { active = new Scene { name = name }; }
        public static Scene GetActiveScene() { return active; }
    }
}
