// The host's side of the Unity stand-in, used by the example and the tests and not by the scripts:
// scene builders by build index, the frame loop, the finger and the back key, and the device's log.
// 호스트(유니티 대신): 씬 빌더, 프레임 루프, 입력, 로그.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityHost
{
    public static class Host
    {
        internal sealed class Call
        {
            internal readonly MonoBehaviour behaviour;
            internal readonly string method;
            internal readonly float due;

            internal Call(MonoBehaviour behaviour, string method, float due)
            {
                this.behaviour = behaviour;
                this.method = method;
                this.due = due;
            }
        }

        internal sealed class Routine
        {
            internal readonly MonoBehaviour behaviour;
            internal readonly IEnumerator steps;
            internal int frame;
            internal float resumeAt;

            internal Routine(MonoBehaviour behaviour, IEnumerator steps)
            {
                this.behaviour = behaviour;
                this.steps = steps;
            }
        }

        private const float Eps = 1e-4f;

        /// <summary>
        /// Every line the device showed since the start: logs, links, scene loads, toasts, ads, quit.
        /// </summary>
        public static readonly List<string> Log = new List<string>();
        public static string version = "1.0";
        public static bool quit;
        public static int SceneIndex { get; private set; }

        internal static bool adsAvailable = true;
        internal static int frame;
        internal static string prefsFile;
        internal static System.Random random = new System.Random();
        internal static bool building;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int pendingLoad = -1;
        internal static AsyncOperation asyncLoad;
        private static Action[] scenes;

        internal static bool fingerDown;
        internal static bool lifting;
        internal static bool escape;
        internal static GameObject over;
        private static Action uiEvent;

        /// <summary>
        /// A fresh engine: clock at 0, no objects, prefs read from the file (null keeps them in memory).
        /// The caller then loads scene 0.
        /// </summary>
        public static void Start(Action[] sceneBuilders, string prefs)
        {
            scenes = sceneBuilders;
            prefsFile = prefs;
            frame = 0;
            objects.Clear();
            doomed.Clear();
            invokes.Clear();
            routines.Clear();
            Log.Clear();
            pendingLoad = -1;
            asyncLoad = null;
            quit = false;
            adsAvailable = true;
            fingerDown = lifting = escape = false;
            over = null;
            uiEvent = null;
            PlayerPrefs.Load(prefs);
            RewardBasedVideoAd.Reset();
        }

        public static void Print(string line)
        {
            Console.WriteLine(line);
            Log.Add(line);
        }

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        // 하이어라키에서 활성인 오브젝트의 켜진 컴포넌트
        public static List<T> Active<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components)
                .Where(c => !(c is Behaviour b) || b.enabled).OfType<T>().ToList();
        }

        /// <summary>
        /// Takes a scene's object out of the scene as a prefab: no calls, no Find, only Instantiate.
        /// </summary>
        public static GameObject Asset(GameObject root)
        {
            root.asset = true;
            objects.Remove(root);
            foreach (Transform child in root.transform.children)
            {
                Asset(child.gameObject);
            }
            return root;
        }

        public static void Load(int index)
        {
            foreach (GameObject o in objects.Where(o => !Root(o).kept).ToArray())
            {
                Kill(o);
            }
            building = true;
            scenes[index]();
            building = false;
            SceneIndex = index;
            Print("scene " + index + " loaded");
            foreach (GameObject o in objects.ToArray())
            {
                Wake(o, false);
            }
            // 유니티처럼 씬의 첫 프레임을 보이기 전에 Start 를 부른다
            Begin(Active<MonoBehaviour>());
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !quit; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// A finger on the play field for the given frames, then the lift frame.
        /// </summary>
        public static void Touch(int frames)
        {
            fingerDown = true;
            Frames(frames);
            Lift();
        }

        // 손을 떼는 프레임: touchCount 는 아직 1
        private static void Lift()
        {
            fingerDown = false;
            lifting = true;
            Frame();
            lifting = false;
        }

        /// <summary>
        /// Presses and lifts on the active UI object of that name (ROOT/NAME: the one under the root
        /// object ROOT); false when there is none.
        /// </summary>
        public static bool Click(string name)
        {
            string[] path = name.Split('/', 2);
            GameObject target = objects.FirstOrDefault(o => Named(o, path[path.Length - 1]) && (path.Length == 1 || Named(Root(o), path[0]))
                && o.activeInHierarchy && o.components.Any(c => c is Button || c is Toggle || c is IPointerDownHandler));
            if (target == null)
            {
                return false;
            }
            over = target;
            fingerDown = true;
            uiEvent = () =>
            {
                foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
                {
                    handler.OnPointerDown(new PointerEventData(EventSystem.current));
                }
            };
            Frame();
            uiEvent = () =>
            {
                foreach (Button button in target.GetComponents<Button>())
                {
                    button.onClick.Invoke();
                }
                // 끌 수 없는 그룹에서 켜진 토글은 켜진 채로 둔다
                foreach (Toggle toggle in target.GetComponents<Toggle>().Where(t => !t.isOn || t.group == null || t.group.allowSwitchOff))
                {
                    toggle.isOn = !toggle.isOn;
                }
            };
            Lift();
            over = null;
            return true;
        }

        // 클론은 "(Clone)" 없는 이름으로도 찾는다
        private static bool Named(GameObject o, string name)
        {
            return o.name == name || o.name == name + "(Clone)";
        }

        public static void Back()
        {
            escape = true;
            Frame();
        }

        /// <summary>
        /// One frame of 1/60 s: physics, invokes due, Start and Update, coroutines, LateUpdate, then
        /// destroys and a pending scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Physics2D.Step();
            foreach (Call call in invokes.Where(c => c.due <= Time.time + Eps).ToArray())
            {
                invokes.Remove(call);
                if (!call.behaviour.destroyed)
                {
                    Send(call.behaviour, call.method, null);
                }
            }
            Action ui = uiEvent;
            uiEvent = null;
            Safe(ui);

            List<MonoBehaviour> behaviours = Active<MonoBehaviour>();
            Begin(behaviours);
            foreach (MonoBehaviour b in behaviours)
            {
                if (Runs(b) && b.started)
                {
                    Send(b, "Update", null);
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.behaviour.destroyed || !routine.behaviour.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (frame >= routine.frame && Time.time >= routine.resumeAt - Eps)
                {
                    routines.Remove(routine);
                    Step(routine);
                }
            }
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
            {
                if (Runs(b) && b.started)
                {
                    Send(b, "LateUpdate", null);
                }
            }

            foreach (GameObject o in doomed.ToArray())
            {
                o.transform.parentT?.children.Remove(o.transform);
                Kill(o);
            }
            doomed.Clear();
            if (asyncLoad != null && asyncLoad.allowSceneActivation && asyncLoad.progress >= 0.9f)
            {
                pendingLoad = asyncLoad.index;
                asyncLoad.isDone = true;
                asyncLoad = null;
            }
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                Load(index);
            }
            escape = false;
        }

        // 아직 Start 를 받지 않은 것에 Start
        private static void Begin(List<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started).ToArray())
            {
                if (Runs(b))
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            }
        }

        private static bool Runs(MonoBehaviour b)
        {
            return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
        }

        private static void Kill(GameObject o)
        {
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            objects.Remove(o);
            foreach (Transform child in o.transform.children)
            {
                Kill(child.gameObject);
            }
        }

        // 다음 yield까지 돌리고, 기다릴 때를 정한다
        internal static void Step(Routine routine)
        {
            bool more = false;
            Safe(() => more = routine.steps.MoveNext());
            if (more)
            {
                routine.frame = frame + 1;
                // Only a yielded WaitForSecondsRealtime delays the routine by its time; anything
                // else yielded, such as an AsyncOperation, resumes it on the next frame, unlike
                // Unity, which holds a routine that yields an AsyncOperation until the operation
                // is done.
                routine.resumeAt = Time.time + ((routine.steps.Current as WaitForSecondsRealtime)?.waitTime ?? 0);
                routines.Add(routine);
            }
        }

        /// <summary>
        /// Awake for the object's active components not yet awake, and with deep for its subtree too.
        /// </summary>
        internal static void Wake(GameObject o, bool deep)
        {
            if (building || o.asset || !o.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                b.awoken = true;
                Send(b, "Awake", null);
            }
            if (deep)
            {
                foreach (Transform child in o.transform.children.ToArray())
                {
                    Wake(child.gameObject, true);
                }
            }
        }

        internal static void Send(GameObject o, string method, object argument)
        {
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(b, method, argument);
            }
        }

        // 이름으로 부른다 (private도); 예외는 유니티처럼 기록하고 이어간다
        internal static void Send(MonoBehaviour b, string method, object argument)
        {
            (Type, string) key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                methods[key] = info = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (info != null)
            {
                Safe(() => info.Invoke(b, info.GetParameters().Length == 0 ? null : new[] { argument }));
            }
        }

        private static void Safe(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException ? e.InnerException : e;
                Print("exception: " + inner.GetType().Name + ": " + inner.Message);
            }
        }

        internal static GameObject Root(GameObject o)
        {
            Transform root = o.transform;
            while (root.parentT != null)
            {
                root = root.parentT;
            }
            return root.gameObject;
        }

        internal static GameObject ObjectOf(UnityEngine.Object o)
        {
            return o as GameObject ?? ((Component)o).gameObject;
        }

        /// <summary>
        /// Instantiate: copies the hierarchy with every component; references inside it point at the copy.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : UnityEngine.Object
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Shell(ObjectOf(original), map);
            foreach (KeyValuePair<object, object> pair in map.Where(p => p.Key is Component).ToArray())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.name += "(Clone)";
            copy.transform.parentT = parent;
            parent?.children.Add(copy.transform);
            if (position != null)
            {
                copy.transform.position = position.Value;
            }
            Wake(copy, true);
            return (T)map[original];
        }

        private static GameObject Shell(GameObject original, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(original);
            map[original] = copy;
            foreach (Component component in original.components)
            {
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                map[component] = made;
            }
            foreach (Transform child in original.transform.children)
            {
                Transform made = Shell(child.gameObject, map).transform;
                made.parentT = copy.transform;
                copy.transform.children.Add(made);
            }
            return copy;
        }

        internal static T Copy<T>(T template)
        {
            return (T)Remap(template, new Dictionary<object, object>());
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(UnityEngine.Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // This copies every instance field not marked NonSerialized, private ones
                    // included, unlike Unity's Instantiate, which copies only serialized fields
                    // (public or marked SerializeField) and leaves other private fields at their
                    // defaults in the clone.
                    if (!Attribute.IsDefined(field, typeof(NonSerializedAttribute)))
                    {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is UnityEngine.Object)
            {
                return map.TryGetValue(value, out object mapped) ? mapped : value;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (Attribute.IsDefined(value.GetType(), typeof(SerializableAttribute)))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
