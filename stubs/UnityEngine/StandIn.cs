// Part of the Unity engine stand-in: the host's controls, the frame loop, lifecycle messages, coroutines, Invoke and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class StandIn
    {
        internal sealed record Pending(MonoBehaviour owner, string method, double at);

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(Object obj, double at)> timedDestroys = new List<(Object, double)>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Action> posted = new List<Action>();
        private static readonly Dictionary<(System.Type, string, int), MethodInfo> methods = new Dictionary<(System.Type, string, int), MethodInfo>();

        public static bool Quit { get; internal set; }

        public static event Action OnFrame;

        public static event Action OnReset;

        public static void Reset()
        {
            foreach (var g in Tree(roots, false))
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }

            roots.Clear();
            doomed.Clear();
            timedDestroys.Clear();
            invokes.Clear();
            coroutines.Clear();
            posted.Clear();
            Quit = false;
            Time.Reset();
            Input.Reset();
            Resources.cache.Clear();
            SceneManager.Reset();
            OnReset?.Invoke();
        }

        public static void Start(string scene)
        {
            SceneManager.Load(scene);
            Flush();
        }

        public static void Run(float seconds)
        {
            for (var n = (int)Math.Ceiling(seconds / 0.02 - 1e-4); n > 0; n--)
                Frame();
        }

        public static void Click(string path)
        {
            var g = Find(path);
            if (g.GetComponent<Button>() is Button b)
            {
                if (b.on && b.interactable)
                    Safe(b.onClick.Invoke);
            }
            else if (g.GetComponent<Toggle>() is Toggle t)
            {
                if (t.on && t.interactable)
                    Safe(() => t.isOn = !t.isOn);
            }
            else if (g.GetComponent<Collider>() is not null)
            {
                foreach (var c in g.components.ToArray())
                    if (Ready(c))
                        Fire(c, "OnMouseDown");
            }
            else
            {
                throw new InvalidOperationException(path + " is not clickable");
            }
        }

        public static void Type(string path, string text)
        {
            var f = Find(path).GetComponent<TMP_InputField>() ?? throw new InvalidOperationException(path + " is not an input field");
            if (f.on && f.interactable)
                Safe(() => f.onEndEdit.Invoke(f.text = text));
        }

        public static void Press(KeyCode key) => Input.next.Add(key);

        public static void Hold(KeyCode key, float seconds)
        {
            Input.hold.Add(key);
            Run(seconds);
            Input.hold.Remove(key);
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var g in Tree(roots.Where(r => r.gameObject.GetComponent<Canvas>() is not null), true))
            {
                for (var t = g.transform.p; t is not null; t = t.p)
                    sb.Append("  ");
                sb.Append(g.name);
                if (On<TextMeshProUGUI>(g) is { } text)
                    sb.Append(" \"").Append(text.text).Append('"');
                if (On<TMP_InputField>(g) is { } input)
                    sb.Append(" [input \"").Append(input.text).Append("\"]");
                if (On<Toggle>(g) is { } toggle)
                    sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
                if (On<Image>(g) is { sprite: not null } image)
                    sb.Append(" <").Append(image.sprite.name).Append('>');
                if (On<Button>(g) is { } button)
                    sb.Append(button.interactable ? " [button]" : " [button, not interactable]");
                sb.Append('\n');
            }

            return sb.ToString().TrimEnd('\n');
        }

        internal static void Post(Action a) => posted.Add(a);

        internal static IEnumerable<T> Active<T>() => Objects().SelectMany(g => g.components).Where(c => c is not Behaviour { on: false }).OfType<T>().ToList();

        internal static List<GameObject> Objects() => Tree(roots, true);

        // Objects in hierarchy order; activeOnly skips inactive objects and everything under them.
        private static List<GameObject> Tree(IEnumerable<Transform> level, bool activeOnly, List<GameObject> into = null)
        {
            into ??= new List<GameObject>();
            foreach (var t in level)
            {
                if (t.gameObject.self || !activeOnly)
                {
                    into.Add(t.gameObject);
                    Tree(t.kids, activeOnly, into);
                }
            }

            return into;
        }

        private static T On<T>(GameObject g) where T : Behaviour => g.GetComponent<T>() is { on: true } c ? c : null;

        // The first active object whose path ends with the dotted names; "path#N" takes the N-th one.
        private static GameObject Find(string path)
        {
            var hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path[(hash + 1)..], out var n))
                path = path[..hash];
            else
                n = 1;
            var names = path.Split('.');
            foreach (var g in Objects())
            {
                var t = g.transform;
                var i = names.Length - 1;
                for (; i >= 0 && t is not null && t.gameObject.name == names[i]; i--)
                    t = t.p;
                if (i < 0 && --n == 0)
                    return g;
            }

            throw new InvalidOperationException("no active object " + path);
        }

        private static void Frame()
        {
            Time.Advance();
            Input.Advance();
            var actions = posted.ToArray();
            posted.Clear();
            foreach (var a in actions)
                Safe(a);

            // Components added by a Start get their own Start in the same frame.
            for (var i = 0; i < 10; i++)
            {
                var fresh = Live().Where(c => !c.started).ToList();
                if (fresh.Count == 0)
                    break;
                foreach (var c in fresh)
                {
                    if (!c.started && Ready(c))
                    {
                        c.started = true;
                        if (Fire(c, "Start") is IEnumerator e && c is MonoBehaviour mb)
                            Begin(mb, e);
                    }
                }
            }

            for (Time.fixedLag += 0.02 * Time.timeScale; Time.fixedLag >= 0.02 - 1e-6; Time.fixedLag -= 0.02)
            {
                var dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Pass("FixedUpdate");
                Time.deltaTime = dt;
            }

            Pass("Update");
            foreach (var d in timedDestroys.Where(d => d.at <= Time.now + 1e-6).ToList())
            {
                timedDestroys.Remove(d);
                Object.Destroy(d.obj);
            }

            foreach (var i in invokes.Where(i => i.at <= Time.now + 1e-6).OrderBy(i => i.at).ToList())
                if (invokes.Remove(i))
                    Fire(i.owner, i.method);
            foreach (var co in coroutines.ToList())
                if (!co.done && co.frame < Time.frameCount && (co.wait is null || co.wait.done) && (co.real ? Time.real : Time.now) >= co.wake - 1e-6)
                    Step(co);
            Safe(() => OnFrame?.Invoke());
            Pass("LateUpdate");
            Flush();
        }

        private static List<Component> Live() => Objects().SelectMany(g => g.components).Where(Ready).ToList();

        private static bool Ready(Component c) => !c.destroyed && c.go.activeInHierarchy && c is not Behaviour { on: false };

        private static void Pass(string message)
        {
            foreach (var c in Live())
                if (c.started && Ready(c))
                    Fire(c, message);
        }

        // Destroys and a scene load wait for the end of the frame.
        private static void Flush()
        {
            while (doomed.Count > 0 || SceneManager.loading != null)
            {
                if (doomed.Count > 0)
                {
                    var o = doomed[0];
                    doomed.RemoveAt(0);
                    Kill(o);
                }
                else
                {
                    var scene = SceneManager.loading;
                    SceneManager.loading = null;
                    SceneManager.Load(scene);
                }
            }
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy)
                    Deactivate(g);
                var all = Tree(new[] { g.transform }, false);
                foreach (var c in all.SelectMany(x => x.components).ToList())
                    if (c.awoken)
                        Fire(c, "OnDestroy");
                (g.transform.p?.kids ?? roots).Remove(g.transform);
                foreach (var x in all)
                {
                    x.destroyed = true;
                    x.components.ForEach(End);
                }
            }
        }

        private static void End(Component c)
        {
            c.destroyed = true;
            invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
            Stop(co => ReferenceEquals(co.owner, c));
        }

        // Awake and OnEnable for the components of an object that has just become active, then its children.
        internal static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy)
                return;
            foreach (var c in g.components.ToArray())
                if (!c.destroyed && g.activeInHierarchy)
                    Wake(c);
            foreach (var k in g.transform.kids.ToArray())
                Activate(k.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Fire(c, "Awake");
            }

            if (c is Behaviour { on: true, live: false } b && !c.destroyed && c.go.activeInHierarchy)
            {
                b.live = true;
                Fire(c, "OnEnable");
            }
        }

        // OnDisable for an object that has just become inactive, and its children; their coroutines stop.
        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                Disable(c);
                Stop(co => ReferenceEquals(co.owner, c));
            }

            foreach (var k in g.transform.kids.ToArray())
                if (k.gameObject.self)
                    Deactivate(k.gameObject);
        }

        internal static void Disable(Component c)
        {
            if (c is not Behaviour { live: true } b)
                return;
            b.live = false;
            Fire(c, "OnDisable");
        }

        // A method by name and parameter count, private ones and base classes' included.
        internal static MethodInfo Method(System.Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m))
                return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.ContainsGenericParameters);
            return methods[(type, name, args)] = m;
        }

        internal static object Fire(Component c, string message) => Method(c.GetType(), message, 0) is { } m ? Call(c, m) : null;

        // As in Unity, an exception in game code is logged and the frame goes on.
        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static Coroutine Begin(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine is null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }

            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine to its next wait; a nested IEnumerator runs inside it.
        private static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }

                if (co.done)
                    return;
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }

                co.frame = Time.frameCount;
                co.wait = top.Current as Coroutine;
                co.real = top.Current is WaitForSecondsRealtime;
                co.wake = top.Current switch
                {
                    WaitForSeconds w => Time.now + w.seconds,
                    WaitForSecondsRealtime w => Time.real + w.seconds,
                    _ => 0
                };
                if (top.Current is not IEnumerator nested)
                    return;
                co.stack.Push(nested);
            }

            co.done = true;
            coroutines.Remove(co);
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (var c in coroutines.Where(c => which(c)))
                c.done = true;
            coroutines.RemoveAll(which);
        }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal Coroutine wait;
        internal double wake;
        internal int frame;
        internal bool real, done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    // Simulated: a frame is 0.02 s of real time, scaled by timeScale for game time.
    public static class Time
    {
        internal static double now, real, fixedLag;

        public static float deltaTime { get; internal set; }

        /// <summary>
        /// Unity lets scripts set fixedDeltaTime (0.02 by default); this stub has no setter, so
        /// every fixed step here is 0.02 s.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;

        public static float time => (float)now;

        /// <summary>
        /// Unity's realtimeSinceStartup follows the device clock; here it only grows by 0.02 per
        /// simulated frame, whatever timeScale is, so time spent between frames never counts.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = 0.02f * timeScale;
            now += 0.02 * timeScale;
            real += 0.02;
        }

        internal static void Reset()
        {
            now = real = fixedLag = 0;
            deltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }
}
