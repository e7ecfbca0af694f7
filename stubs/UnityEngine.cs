// Stand-in for UnityEngine (objects, components, the frame loop, scenes, clock, prefs and small types).
// Unity is the host that runs the scripts and no registry serves it; this holds only what the scripts,
// the example and the tests call. 유니티 엔진 대용: 스크립트가 부르는 멤버만 둔다.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityHost;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objectName;

        internal virtual Object Owner { get { return this; } }

        public string name
        {
            get { return Owner.objectName; }
            set { Owner.objectName = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Host.Clone(original, null, null);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Host.Clone(original, parent, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Host.Clone(original, parent, position);
            Host.ObjectOf(clone).transform.rotation = rotation;
            return clone;
        }

        // 프레임이 끝날 때 지운다
        public static void Destroy(Object obj)
        {
            // The argument is cast to GameObject, so passing a component throws
            // InvalidCastException here. Unity instead destroys just that component. As in Unity,
            // the removal waits for the end of the frame.
            Host.doomed.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Host.Root(Host.ObjectOf(target)).kept = true;
        }

        // 파괴된 오브젝트는 null과 같다
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }
        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool asset;
        internal bool kept;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(new Transform());
            foreach (Type type in components)
            {
                Attach((Component)Activator.CreateInstance(type));
            }
            Host.objects.Add(this);
            Host.Wake(this, false);
        }

        internal GameObject(GameObject original)
        {
            name = original.name;
            tag = original.tag;
            layer = original.layer;
            activeSelfValue = original.activeSelfValue;
            Host.objects.Add(this);
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue != value)
            {
                activeSelfValue = value;
                Host.Wake(this, true);
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }
        // 자기 자신은 항상, 자식은 하이어라키에서 활성일 때만 (깊이 우선)
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeInHierarchy))
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        internal override Object Owner { get { return owner; } }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }
        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }
        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Call(this, methodName, Time.time + time));
        }

        public void CancelInvoke()
        {
            Host.invokes.RemoveAll(c => c.behaviour == this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Host.Step(new Host.Routine(this, routine));
            return new Coroutine();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public sealed class Coroutine
    {
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 position
        {
            // Only the parents' offsets add up here, and rotation and scale play no part. In
            // Unity, a parent's rotation and scale also change the world position.
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        // 월드 위치를 유지한 채 부모를 바꾼다; 프리팹 아래로 들어가면 함께 에셋이 된다
        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            position = world;
            if (parent != null && parent.gameObject.asset)
            {
                Host.Asset(gameObject);
            }
        }
    }

    public class WaitForSecondsRealtime
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public class AsyncOperation
    {
        internal readonly int index;
        private readonly int madeFrame = Host.frame;

        internal AsyncOperation(int index)
        {
            this.index = index;
        }

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        // 한 프레임 뒤에 0.9에 이른다
        public float progress { get { return isDone ? 1 : Host.frame > madeFrame ? 0.9f : 0; } }
    }

    public static class Time
    {
        /// <summary>
        /// Frames are counted at a steady 60 per second, so frame 120 reads as 2 seconds and
        /// deltaTime is always 1/60. Unity measures real elapsed time.
        /// </summary>
        public static float time { get { return Host.frame / 60f; } }
        public static float deltaTime { get { return 1 / 60f; } }
    }

    public enum SystemLanguage
    {
        English,
        Korean
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            // The language comes from the LANG environment variable: a value starting with ko
            // gives Korean, and anything else, unset included, gives English. Unity asks the
            // device and can return many more languages.
            get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English; }
        }
        public static string version { get { return Host.version; } }

        public static void Quit()
        {
            Host.Print("quit");
            Host.quit = true;
        }

        public static void OpenURL(string url)
        {
            // This stub only prints the address. Unity opens it in the browser or in the app that
            // handles it.
            Host.Print("open url: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Print(message?.ToString());
        }

        /// <summary>
        /// This stub leaves the body empty. In Unity, this draws a line in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Random
    {
        public static int Range(int minInclusive, int maxExclusive)
        {
            return Host.random.Next(minInclusive, maxExclusive);
        }
        /// <summary>
        /// NextDouble never returns 1, so this value never reaches 1. Unity's Random.value can
        /// return both 0 and 1.
        /// </summary>
        public static float value { get { return (float)Host.random.NextDouble(); } }
    }

    /// <summary>
    /// Kept in memory; Save writes them to the host's prefs file, which the next start reads.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out object value) && value is int i ? i : 0;
        }
        public static float GetFloat(string key)
        {
            return values.TryGetValue(key, out object value) && value is float f ? f : 0;
        }
        public static string GetString(string key)
        {
            return values.TryGetValue(key, out object value) && value is string s ? s : "";
        }
        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }
        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }
        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
        public static void DeleteAll()
        {
            values.Clear();
        }

        // 한 줄에 하나: 형식, 키, 값 (탭으로 구분)
        public static void Save()
        {
            if (Host.prefsFile == null)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Host.prefsFile)));
            File.WriteAllLines(Host.prefsFile, values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s")
                + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        internal static void Load(string file)
        {
            values.Clear();
            if (file == null || !File.Exists(file))
            {
                return;
            }
            foreach (string[] line in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(l => l.Length == 3))
            {
                values[line[1]] = line[0] == "i" ? int.Parse(line[2], CultureInfo.InvariantCulture)
                    : line[0] == "f" ? float.Parse(line[2], CultureInfo.InvariantCulture) : (object)line[2];
            }
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public static Vector2 down { get { return new Vector2(0, -1); } }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }
        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }
        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    /// <summary>
    /// Nothing turns here, so a rotation only travels from one transform to another.
    /// </summary>
    public struct Quaternion
    {
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1, 0, 0, 1); } }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0, 1);
        }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }
        public static implicit operator LayerMask(int mask)
        {
            return new LayerMask { value = mask };
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.pendingLoad = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Host.asyncLoad = new AsyncOperation(sceneBuildIndex);
        }
    }
}
