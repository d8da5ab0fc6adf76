// Stand-in for the Unity engine's core (UnityEngine): objects, components, the lifecycle calls,
// coroutines and a simulated frame loop (EngineLoop). Not the engine; only what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed || o is Component c && c.gameObject.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);

        /// <summary>Copies the object with its children and components; references into the copied
        /// hierarchy, also inside lists, point at the copy.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = original.CopyTree(map);
            foreach (var (from, to) in map.ToArray())
                if (from is Component && from is not Transform)
                    for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(to, Remap(f.GetValue(from), map));
            copy.transform.SetParent(parent, false);
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var copy)) return copy;
            if (value is not IList list || !value.GetType().IsGenericType) return value;
            var newList = (IList)Activator.CreateInstance(value.GetType());
            foreach (var item in list) newList.Add(Remap(item, map));
            return newList;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => EngineLoop.pendingDestroy.Add(obj);
    }
#pragma warning restore CS0660, CS0661

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var asset = new T();
            // Only OnEnable runs here; Unity also calls Awake on a new ScriptableObject.
            asset.Call("OnEnable");
            return asset;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class GameObject : Object
    {
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            EngineLoop.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Refresh();
        }

        /// <summary>Brings every behaviour below this object in line with its active state.</summary>
        internal void Refresh()
        {
            foreach (var component in components.ToArray())
                (component as MonoBehaviour)?.Sync();
            foreach (var child in transform.children.ToArray())
                child.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is BoxCollider2D box && GetComponent<SpriteRenderer>()?.sprite is Sprite sprite)
                box.size = sprite.bounds.size;
            (component as MonoBehaviour)?.Sync();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal GameObject CopyTree(Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { activeSelf = false };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            foreach (var component in components)
            {
                var c = (Component)Activator.CreateInstance(component.GetType());
                c.gameObject = copy;
                copy.components.Add(c);
                map[component] = c;
            }
            foreach (var child in transform.children)
            {
                var childCopy = child.gameObject.CopyTree(map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }

        internal void DestroyNow()
        {
            foreach (var child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            destroyed = true;
            Refresh();
            transform.parent?.children.Remove(transform);
            EngineLoop.objects.Remove(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
            gameObject.Refresh();
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        class Routine
        {
            public IEnumerator body;
            public Func<bool> ready;
            public int frame;
            public bool endOfFrame;
        }

        List<Routine> routines = new List<Routine>();
        bool awoken;
        internal bool isOn, started;

        /// <summary>Awake once when first active, then OnEnable or OnDisable on each change.</summary>
        internal void Sync()
        {
            bool on = gameObject.activeInHierarchy;
            if (on == isOn) return;
            isOn = on;
            if (on)
            {
                if (!awoken)
                {
                    awoken = true;
                    Call("Awake");
                }
                Call("OnEnable");
            }
            else
            {
                StopAllCoroutines();
                Call("OnDisable");
            }
        }

        /// <summary>
        /// Nothing here checks for an inactive object, whereas Unity refuses to start a coroutine
        /// on one; Unity also returns a Coroutine, and this returns nothing.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { body = routine };
            routines.Add(r);
            Advance(r);
        }

        public void StopAllCoroutines() => routines = new List<Routine>();

        internal void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && r.endOfFrame == endOfFrame && Time.frameCount >= r.frame && r.ready())
                    Advance(r);
        }

        void Advance(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            var wait = r.body.Current;
            float time = Time.time, unscaled = Time.unscaledTime;
            r.endOfFrame = wait is WaitForEndOfFrame;
            r.frame = Time.frameCount + (r.endOfFrame && !EngineLoop.atEndOfFrame ? 0 : 1);
            r.ready = wait switch
            {
                WaitForSeconds w => () => Time.time >= time + w.seconds,
                WaitForSecondsRealtime w => () => Time.unscaledTime >= unscaled + w.seconds,
                WWW w => () => w.isDone,
                _ => () => true,
            };
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    /// <summary>The engine's own loop, which the editor or player runs: one call, one frame.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool atEndOfFrame;

        /// <summary>Runs one frame lasting the given seconds of real time.</summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += seconds;
            Time.frameCount++;
            Each(b =>
            {
                if (b.started) return;
                b.started = true;
                b.Call("Start");
            });
            // FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
            // frame, according to its fixed timestep.
            Each(b => { if (b.started) b.Call("FixedUpdate"); });
            Each(b => { if (b.started) b.Call("Update"); });
            Each(b => b.RunRoutines(false));
            atEndOfFrame = true;
            Each(b => b.RunRoutines(true));
            atEndOfFrame = false;
            foreach (var obj in pendingDestroy.ToArray())
                (obj as GameObject)?.DestroyNow();
            pendingDestroy.Clear();
        }

        static void Each(Action<MonoBehaviour> action)
        {
            foreach (var obj in objects.ToArray())
                foreach (var component in obj.components.ToArray())
                    if (component is MonoBehaviour b && b.isOn)
                        action(b);
        }

        /// <summary>Destroys the scene and clears time, PlayerPrefs and the stand-ins' state.</summary>
        public static void Reset()
        {
            foreach (var obj in objects) obj.destroyed = true;
            objects.Clear();
            pendingDestroy.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            PlayerPrefs.values.Clear();
            Random.generator = new System.Random(0);
            Social.platformActive = false;
            Social.localUser.authenticated = false;
            Advertisements.Advertisement.ready = true;
            Advertisements.Advertisement.viewerEnds = Advertisements.ShowResult.Finished;
        }
    }
}
