// Stand-in for the Unity engine (UnityEngine.dll): objects, components, transforms, the life cycle
// (Awake, Start, Update, coroutines, await continuations) and the frame loop the host drives.
// Unity itself does not run here; this is a plain stand-in with only what the project's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // The rotation argument is ignored. The position is set only after the clone has been
            // awakened, whereas Unity places the clone before its Awake runs.
            T clone = Instantiate(original, parent);
            (clone is Component c ? c.gameObject : clone as GameObject).transform.position = position;
            return clone;
        }

        /// <summary>
        /// Clones the GameObject (or the GameObject of a component) with its children and components.
        /// References inside the cloned tree point at the clones; UnityEvents start empty.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            PlayerLoop.holdAwake++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                clone.transform.parent = parent;
                foreach (Object copy in map.Values)
                    if (copy is Component c && !(c is Transform))
                        FixReferences(c, map);
            }
            finally
            {
                PlayerLoop.holdAwake--;
            }
            PlayerLoop.Awaken(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.active = source.active;
            RectTransform from = (RectTransform)source.transform, to = (RectTransform)clone.transform;
            to.position = from.position;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            map[source] = clone;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                if (copy is MonoBehaviour mb)
                    mb.ResetLifeCycle();
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in from.children.ToList())
                ((GameObject)CloneTree(child.gameObject, map)).transform.parent = to;
            return clone;
        }

        static void FixReferences(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        f.SetValue(c, mapped);
                    else if (value is Events.UnityEventBase)
                        f.SetValue(c, Activator.CreateInstance(value.GetType()));
                }
            }
        }

        /// <summary>
        /// Destroys the object at the end of the frame, as Unity does.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                PlayerLoop.toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                foreach (GameObject g in go.SelfAndDescendants())
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                    PlayerLoop.objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return PlayerLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            active = true;
            // Every GameObject here gets a RectTransform; Unity gives a new GameObject a plain
            // Transform.
            var rt = new RectTransform();
            rt.gameObject = this;
            components.Add(rt);
            PlayerLoop.objects.Add(this);
        }

        /// <summary>
        /// This stub accepts any string as a tag; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value)
                PlayerLoop.Awaken(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // RequireComponent is not honoured here; Unity adds the required components along with
            // the new one.
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
                PlayerLoop.Awake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.TryGetComponent(out T c))
                    return c;
            return default;
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        internal IEnumerable<GameObject> SelfAndAncestors()
        {
            for (Transform t = transform; t != null; t = t.parent)
                yield return t.gameObject;
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.SelfAndDescendants())
                    yield return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        /// <summary>
        /// The position belongs to this object alone and does not follow its parent, unlike Unity,
        /// where moving a parent moves its children.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// True when the point lies in the rect around position (sizeDelta scaled by localScale).
        /// </summary>
        internal bool Contains(Vector2 point)
        {
            float w = sizeDelta.x * localScale.x / 2, h = sizeDelta.y * localScale.y / 2;
            return w > 0 && h > 0 && Math.Abs(point.x - position.x) <= w && Math.Abs(point.y - position.y) <= h;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void ResetLifeCycle()
        {
            awoken = started = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            PlayerLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            PlayerLoop.coroutines.Remove(routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal int resumeFrame;
        internal bool done;

        /// <summary>
        /// Runs the routine to its next yield. An exception is logged, as Unity logs it, and ends the routine.
        /// </summary>
        internal void Step()
        {
            try
            {
                if (routine.MoveNext())
                {
                    waitingFor = routine.Current;
                    // Anything other than WaitForEndOfFrame resumes on the next frame. A yielded
                    // Coroutine therefore does not wait for that coroutine to finish, as it does
                    // in Unity.
                    resumeFrame = PlayerLoop.frameCount + (waitingFor is WaitForEndOfFrame ? 0 : 1);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            done = true;
            PlayerLoop.coroutines.Remove(this);
        }
    }

    /// <summary>
    /// Runs await continuations on the main thread during frames, as Unity's UnitySynchronizationContext does.
    /// </summary>
    internal sealed class UnitySynchronizationContext : SynchronizationContext
    {
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            // The callback runs on the calling thread; Unity's context queues a Send from another
            // thread and waits for the main thread to run it.
            d(state);
        }

        internal int Drain()
        {
            int count = 0;
            while (true)
            {
                KeyValuePair<SendOrPostCallback, object> work;
                lock (queue)
                {
                    if (queue.Count == 0)
                        return count;
                    work = queue.Dequeue();
                }
                count++;
                try
                {
                    work.Key(work.Value);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>
    /// The host's handle on the engine: resets the scene, runs frames and runs them until the work has settled.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static int frameCount, holdAwake;
        static UnitySynchronizationContext context;
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// Loads a scene built by the host: Awake runs once the whole scene stands, as in Unity.
        /// </summary>
        public static void LoadScene(Action build)
        {
            Reset();
            holdAwake++;
            try
            {
                build();
            }
            finally
            {
                holdAwake--;
            }
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList())
                Awaken(root);
        }

        /// <summary>
        /// Starts an empty scene on the calling thread, which becomes the main thread.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            frameCount = 0;
            quitRequested = false;
            Application.Reset();
            Input.Release();
            EventSystems.EventSystem.current = null;
            EventSystems.StandaloneInputModule.Reset();
            context = new UnitySynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        internal static void Awaken(GameObject root)
        {
            if (holdAwake > 0 || !root.activeInHierarchy)
                return;
            foreach (GameObject g in root.SelfAndDescendants().ToList())
                if (g.activeInHierarchy)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                        Awake(mb);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || holdAwake > 0)
                return;
            mb.awoken = true;
            Send(mb, 0);
        }

        static void Send(MonoBehaviour mb, int message)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue(type, out MethodInfo[] methods))
            {
                // Only Awake, Start and Update are ever sent. OnEnable, OnDisable, OnDestroy and
                // LateUpdate, which Unity calls, never run here.
                methods = new[] { "Awake", "Start", "Update" }.Select(n => Find(type, n)).ToArray();
                messages[type] = methods;
            }
            if (methods[message] == null)
                return;
            try
            {
                methods[message].Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                    return m;
            }
            return null;
        }

        /// <summary>
        /// One frame: Start, Update, coroutines, await continuations, end of frame, destroys. Returns how much work ran.
        /// </summary>
        public static int RunFrame()
        {
            frameCount++;
            int work = context.Drain();
            List<MonoBehaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.awoken && m.enabled).ToList();
            foreach (MonoBehaviour mb in live.Where(m => !m.started))
            {
                mb.started = true;
                work++;
                Send(mb, 1);
            }
            foreach (MonoBehaviour mb in live)
                if (!mb.destroyed && mb.isActiveAndEnabled)
                    Send(mb, 2);
            work += StepCoroutines(false);
            work += context.Drain();
            work += StepCoroutines(true);
            foreach (Object o in toDestroy.ToList())
                Object.DestroyNow(o);
            work += toDestroy.Count;
            toDestroy.Clear();
            Input.Release();
            return work;
        }

        static int StepCoroutines(bool endOfFrame)
        {
            int work = 0;
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.resumeFrame > frameCount && !(co.waitingFor is WaitUntil))
                    continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.waitingFor is WaitForEndOfFrame != endOfFrame)
                    continue;
                if (co.waitingFor is WaitUntil until && !until.predicate())
                    continue;
                work++;
                co.Step();
            }
            return work;
        }

        /// <summary>
        /// Runs frames until no work has run for a while (awaits, coroutines and timers settled), or the player quits.
        /// </summary>
        public static void RunUntilSettled(int quietMilliseconds = 60)
        {
            DateTime quietSince = DateTime.Now;
            while (!quitRequested && (DateTime.Now - quietSince).TotalMilliseconds < quietMilliseconds)
            {
                if (RunFrame() > 0)
                    quietSince = DateTime.Now;
                Thread.Sleep(2);
            }
        }
    }
}
