/*
 * Stand-in for Unity's built-in components that the project uses: Animator (triggers, speed, and
 * the states written in the asset data with their animation events and shown or hidden children),
 * AudioSource (its time runs while it plays), renderers, colliders, Canvas, Light and TextMesh.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1;
        /// <summary>Every trigger set, oldest first; the host shows the last ones.</summary>
        public readonly List<string> triggers = new List<string>();
        internal readonly Dictionary<string, string> states = new Dictionary<string, string>();
        List<(float time, string method, string arg)> pending = new List<(float, string, string)>();
        float stateTime;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (!states.TryGetValue(name, out string spec)) return;
            stateTime = 0;
            pending.Clear();
            foreach (string item in spec.Split(','))
            {
                if (item.StartsWith("@"))
                {
                    string[] parts = item.Substring(1).Split(':');
                    pending.Add((float.Parse(parts[0], CultureInfo.InvariantCulture), parts[1], parts.Length > 2 ? parts[2] : null));
                }
                else transform.Find(item.Substring(1))?.gameObject.SetActive(item[0] == '+');
            }
        }

        internal override void Tick()
        {
            stateTime += Time.deltaTime * speed;
            foreach (var e in pending.Where(e => e.time <= stateTime).ToList())
            {
                pending.Remove(e);
                if (isActiveAndEnabled) gameObject.SendMessage(e.method, e.arg);
            }
        }

        internal override void Disabled() => pending.Clear();
    }

    public class AudioSource : Behaviour
    {
        AudioClip current;
        public bool loop;
        public float volume = 1;
        public float time;
        public bool isPlaying { get; private set; }
        public AudioClip clip { get => current; set { current = value; time = 0; isPlaying = false; } }

        public void Play()
        {
            if (clip == null) return;
            if (time >= clip.length) time = 0;
            isPlaying = true;
        }
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; time = 0; }

        internal override void Tick()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }

        internal override void Disabled() => Stop();
    }

    /// <summary>
    /// In Unity, Renderer and Collider derive from Component and declare their own enabled
    /// property; here they are Behaviours with no members.
    /// </summary>
    public class Renderer : Behaviour { }
    public class MeshRenderer : Renderer { }
    public class Canvas : Behaviour { }
    public class Light : Behaviour { }
    public class TextMesh : Component { public string text = ""; }
    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>Whether a world point lies in the box (scaled, not rotated).</summary>
        internal bool Contains(Vector3 p)
        {
            Vector3 c = transform.TransformPoint(center), half = Vector3.Scale(size, transform.lossyScale) / 2;
            return Mathf.Abs(p.x - c.x) <= Mathf.Abs(half.x) + 1e-4f && Mathf.Abs(p.y - c.y) <= Mathf.Abs(half.y) + 1e-4f && Mathf.Abs(p.z - c.z) <= Mathf.Abs(half.z) + 1e-4f;
        }
    }
}
