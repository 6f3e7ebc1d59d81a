/*
 * Stand-in for the Unity player loop and the host around it: keeps the live objects, runs the
 * lifecycle (Awake/OnEnable on creation or activation, Start once before the first Update, Update,
 * LateUpdate, OnGUI, OnDisable/OnDestroy, Destroy at the end of the frame), runs coroutines, and
 * gives the example its host calls: Setup, Reset, Step, pointer input and the screen's text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<string> guiLabels = new List<string>();
        static List<string> shownLabels = new List<string>();

        /// <summary>Where the app keeps its data, where Resources and the installed player's files are.</summary>
        public static void Setup(string persistentDataPath, string resourcesFolder, string dataPath)
        {
            Application.persistentDataPath = persistentDataPath;
            Resources.folder = resourcesFolder;
            Application.dataPath = dataPath;
            Directory.CreateDirectory(persistentDataPath);
        }

        /// <summary>Ends the running scene: every object is destroyed at once and time starts again.</summary>
        public static void Reset()
        {
            // Unity calls OnDisable and OnDestroy on each script when it unloads a scene. Here the
            // objects and their components are only marked destroyed, with no messages sent, and
            // their coroutines are dropped unfinished.
            foreach (GameObject g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static void MakeLive(GameObject g)
        {
            g.live = true;
            objects.Add(g);
        }

        static MethodInfo Message(Type type, string name)
        {
            if (!messages.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a lifecycle message; an exception is logged, as Unity does, and the frame goes on.</summary>
        internal static void Call(Component c, string message)
        {
            // The result of the invoked method is discarded. A Start written as an IEnumerator is
            // called, but its body never runs, whereas Unity runs such a Start as a coroutine.
            if (c is MonoBehaviour) Guard(() => Message(c.GetType(), message)?.Invoke(c, null));
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }

        internal static void Awaken(Component c)
        {
            if (c is not Behaviour b || b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        /// <summary>g's activeInHierarchy changed; so did that of each descendant that is active itself.</summary>
        internal static void Activation(GameObject g, bool active)
        {
            foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
            {
                if (!b.awoken) { if (active) Awaken(b); }
                else if (b.enabled) EnableChanged(b, active);
            }
            if (!active) coroutines.ForEach(co => { if (co.owner.gameObject == g) co.done = true; });
            foreach (Transform c in g.transform.children.ToList()) if (c.gameObject.activeSelf) Activation(c.gameObject, active);
        }

        internal static void EnableChanged(Behaviour b, bool enabled)
        {
            if (!enabled) b.Disabled();
            Call(b, enabled ? "OnEnable" : "OnDisable");
        }

        public static GameObject Instantiate(GameObject original)
        {
            if (original?.source == null) throw new NotSupportedException("only assets are instantiated here");
            return AssetText.Build(original.source);
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                foreach (Transform t in g.transform.Subtree().Reverse())
                {
                    GameObject o = t.gameObject;
                    foreach (Component c in o.components.ToList()) DestroyComponent(c, o.activeInHierarchy);
                    o.destroyed = true;
                }
                g.transform.parent?.children.Remove(g.transform);
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (active && b.enabled) EnableChanged(b, false);
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
            coroutines.ForEach(co => { if (co.owner == c) co.done = true; });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner) => coroutines.ForEach(co => { if (co.owner == owner) co.done = true; });

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved = false;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitOn = top.Current;
                co.yieldFrame = Time.frameCount;
                if (co.waitOn is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.resumeAt;
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
                default: return !endOfFrame && co.yieldFrame < Time.frameCount;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && Ready(co, endOfFrame)) Advance(co);
            coroutines.RemoveAll(co => co.done);
        }

        static List<Behaviour> Running() =>
            LiveObjects().SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.awoken && b.isActiveAndEnabled).ToList();

        /// <summary>One frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            List<Behaviour> starting;
            while ((starting = Running().Where(b => !b.started).ToList()).Count > 0)
                foreach (Behaviour b in starting) if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            // Only Update, LateUpdate and OnGUI run each frame here. A script's FixedUpdate is
            // never called, whereas Unity calls it on its fixed timestep.
            foreach (Behaviour b in Running()) if (b.started && b.isActiveAndEnabled) { Call(b, "Update"); Guard(b.Tick); }
            RunCoroutines(false);
            foreach (Behaviour b in Running()) if (b.started) Call(b, "LateUpdate");
            guiLabels.Clear();
            // OnGUI runs once per frame here, while Unity calls it at least once for each GUI
            // event, such as layout and repaint, so it usually runs several times per frame.
            foreach (Behaviour b in Running()) if (b.started) Call(b, "OnGUI");
            shownLabels = guiLabels.ToList();
            RunCoroutines(true);
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        /// <summary>Adds a script by its type name on a new object; fields as in prefab text, references by scene path.</summary>
        public static void AddScript(string typeName, IEnumerable<string> fields)
        {
            GameObject go = new GameObject(typeName);
            go.SetActive(false);
            Component script = go.AddComponent(AssetText.FindType(typeName));
            List<Action<Func<string, GameObject>>> references = new List<Action<Func<string, GameObject>>>();
            foreach (string field in fields.Where(f => f.Contains('='))) AssetText.Set(script, field.Split('=')[0], field.Substring(field.IndexOf('=') + 1), references);
            references.ForEach(r => r(GameObject.Find));
            go.SetActive(true);
        }

        /// <summary>Any live object by name or root path, hidden ones included.</summary>
        public static GameObject FindAny(string path)
        {
            string first = path.Split('/')[0];
            foreach (GameObject g in LiveObjects().Where(g => g.name == first))
            {
                Transform t = path == first ? g.transform : g.transform.Find(path.Substring(first.Length + 1));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        static void Send(GameObject target, EventTriggerType type, PointerEventData data)
        {
            foreach (Component c in target.components.ToList())
            {
                if (c is EventTrigger trigger)
                    foreach (EventTrigger.Entry e in trigger.triggers.Where(e => e.eventID == type).ToList()) Guard(() => e.callback.Invoke(data));
                Guard(() =>
                {
                    switch (type)
                    {
                        case EventTriggerType.PointerDown: (c as IPointerDownHandler)?.OnPointerDown(data); break;
                        case EventTriggerType.PointerUp: (c as IPointerUpHandler)?.OnPointerUp(data); break;
                        case EventTriggerType.PointerClick: (c as IPointerClickHandler)?.OnPointerClick(data); break;
                        case EventTriggerType.BeginDrag: (c as IBeginDragHandler)?.OnBeginDrag(data); break;
                        case EventTriggerType.Drag: (c as IDragHandler)?.OnDrag(data); break;
                        case EventTriggerType.EndDrag: (c as IEndDragHandler)?.OnEndDrag(data); break;
                    }
                });
            }
        }

        /// <summary>A 3D pointer at the object's place: lands on the nearest enabled collider there.</summary>
        public static GameObject Tap(GameObject target)
        {
            Vector3 p = target.transform.position;
            BoxCollider hit = LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<BoxCollider>()
                .Where(b => b.enabled && b.Contains(p)).OrderBy(b => (b.transform.TransformPoint(b.center) - p).magnitude).FirstOrDefault();
            if (hit == null) return null;
            PointerEventData data = new PointerEventData { position = new Vector2(p.x, p.y) };
            Send(hit.gameObject, EventTriggerType.PointerDown, data);
            Send(hit.gameObject, EventTriggerType.PointerUp, data);
            Send(hit.gameObject, EventTriggerType.PointerClick, data);
            return hit.gameObject;
        }

        /// <summary>A UI click: a Button is pressed, a Toggle flips, anything else gets the pointer events.</summary>
        public static void Click(GameObject target)
        {
            Button button = target.GetComponent<Button>();
            Toggle toggle = target.GetComponent<Toggle>();
            if (button != null) { if (button.enabled && button.interactable) Guard(button.onClick.Invoke); }
            else if (toggle != null) { if (toggle.enabled && toggle.interactable) Guard(() => toggle.isOn = !toggle.isOn); }
            else Tap(target);
        }

        public static void Drag(GameObject target, float dx)
        {
            PointerEventData data = new PointerEventData { delta = new Vector2(dx, 0) };
            foreach (EventTriggerType t in new[] { EventTriggerType.PointerDown, EventTriggerType.BeginDrag, EventTriggerType.Drag, EventTriggerType.EndDrag, EventTriggerType.PointerUp })
                Send(target, t, data);
        }

        /// <summary>The renderer's stand-in: what is active, with its texts and state, and the GUI labels.</summary>
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null)) Print(sb, g.transform, 0, false);
            foreach (string label in shownLabels) sb.Append("GUI: ").AppendLine(label.TrimEnd());
            return sb.ToString();
        }

        static void Print(StringBuilder sb, Transform t, int depth, bool ui)
        {
            GameObject g = t.gameObject;
            if (!g.activeSelf) return;
            ui |= g.GetComponent<Canvas>() != null;
            sb.Append(' ', depth * 2).Append(g.name);
            Renderer r = g.GetComponent<Renderer>();
            if (r != null && !r.enabled) { sb.AppendLine(" (hidden)"); return; }
            foreach (Component c in g.components)
            {
                switch (c)
                {
                    case Text x: sb.Append(" \"").Append(x.text).Append('"'); break;
                    case TextMesh x: sb.Append(" \"").Append(x.text).Append('"'); break;
                    case Toggle x: sb.Append(x.isOn ? " [on]" : " [off]"); break;
                    case Button x: sb.Append(x.enabled && x.interactable ? " [button]" : " [button disabled]"); break;
                    case Slider x: sb.AppendFormat(" [slider {0:F2}]", x.value); break;
                    case Image x when x.sprite != null: sb.Append(" [image ").Append(x.sprite.name).Append(']'); break;
                    case Image x when x.color.a < 1: sb.AppendFormat(" [alpha {0:F2}]", x.color.a); break;
                    case AudioSource x when x.isPlaying: sb.AppendFormat(" (playing {0} {1:F1}/{2:F1}s)", x.clip.name, x.time, x.clip.length); break;
                    case Animator x when x.triggers.Count > 0: sb.Append(" (animator: ").Append(string.Join(" ", x.triggers.Skip(Math.Max(0, x.triggers.Count - 3)))).Append(x.speed == 0 ? ", paused)" : ")"); break;
                }
            }
            if (!ui && (t.localPosition != Vector3.zero || t.localEulerAngles != Vector3.zero || t.localScale != Vector3.one))
                sb.Append(" pos").Append(t.localPosition).Append(" rot").Append(t.localEulerAngles).Append(" scale").Append(t.localScale);
            sb.AppendLine();
            foreach (Transform c in t.children.ToList()) Print(sb, c, depth + 1, ui);
        }
    }
}
