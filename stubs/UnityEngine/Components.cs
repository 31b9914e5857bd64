// Stand-in for the Unity engine's components that the game's scripts use: plain physics (Rigidbody,
// sphere and box colliders, trigger and collision messages), Animator with timed events, Camera,
// audio, renderers and assets, the UI (Text, Image, Button), and the device and Android bridges,
// which do nothing here (no device, no Java VM).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// Non-kinematic bodies move only by velocity in this stub: no gravity, drag or push-back
        /// between colliders, unlike Unity, where a body uses gravity by default and solid
        /// colliders do not pass through each other.
        /// </summary>
        public Vector3 velocity;
        bool kinematic;
        // A body made kinematic loses its velocity, as in Unity.
        public bool isKinematic { get { return kinematic; } set { kinematic = value; if (value) velocity = Vector3.zero; } }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        internal Vector3 worldCenter => transform.position + center;
        // The point of this collider nearest to p.
        internal virtual Vector3 Closest(Vector3 p) => worldCenter;
        internal virtual bool Overlaps(Collider other) => false;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - worldCenter;
            return d.magnitude <= radius ? p : worldCenter + Vector3.Normalize(d) * radius;
        }
        internal override bool Overlaps(Collider other) => Vector3.Distance(other.Closest(worldCenter), worldCenter) <= radius;
    }

    /// <summary>An axis-aligned box: rotation is not applied.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = worldCenter, h = size / 2;
            return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
        }
        internal override bool Overlaps(Collider other)
        {
            if (other is SphereCollider) return other.Overlaps(this);
            var b = (BoxCollider)other;
            Vector3 d = b.worldCenter - worldCenter, s = (size + b.size) / 2;
            return Math.Abs(d.x) <= s.x && Math.Abs(d.y) <= s.y && Math.Abs(d.z) <= s.z;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    internal static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static bool Live(Collider c) => !c.isDestroyed && c.enabled && c.gameObject.activeInHierarchy && Engine.InScene(c.gameObject);

        // Moves non-kinematic bodies by their velocity, then sends the messages of pairs that start or stop overlapping.
        internal static void Step(List<Rigidbody> bodies, List<Collider> colliders)
        {
            foreach (var rb in bodies.ToArray())
                if (!rb.isKinematic && !rb.isDestroyed && rb.gameObject.activeInHierarchy)
                    rb.transform.position += rb.velocity * Time.deltaTime;

            var live = colliders.FindAll(Live);
            foreach (var pair in new List<(Collider, Collider)>(touching))
            {
                var (a, b) = pair;
                if (Live(a) && Live(b) && a.Overlaps(b)) continue;
                touching.Remove(pair);
                if ((a.isTrigger || b.isTrigger) && Live(a) && Live(b))
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerExit", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerExit", a);
                }
            }
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    Rigidbody ra = a.attachedRigidbody, rbB = b.attachedRigidbody;
                    if ((ra == null && rbB == null) || ra == rbB || !a.Overlaps(b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rbB == null || rbB.isKinematic)) continue;
                    touching.Add((a, b));
                    if (trigger)
                    {
                        Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        var point = a is SphereCollider ? b.Closest(a.worldCenter) : a.Closest(b.worldCenter);
                        Engine.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = new[] { new ContactPoint { point = point } } });
                        Engine.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = new[] { new ContactPoint { point = point } } });
                    }
                }
        }
    }

    /// <summary>Plays states whose lengths and events the host gives; each event calls a method of the object's behaviours.</summary>
    public class Animator : Behaviour
    {
        internal class Clip
        {
            public float length;
            public (float time, string function)[] events;
        }
        internal Dictionary<string, Clip> states = new Dictionary<string, Clip>();
        string current;
        float stateTime;
        public float speed = 1f;

        public void Play(string stateName) { current = stateName; stateTime = 0; }
        /// <summary>
        /// This stub ignores the trigger name, unlike Unity, where SetTrigger sets an Animator
        /// parameter that can start a transition.
        /// </summary>
        public void SetTrigger(string name) { }

        internal void Advance(float deltaTime)
        {
            if (current == null || !states.TryGetValue(current, out var clip) || clip.length <= 0) return;
            string playing = current;
            float from = stateTime, to = stateTime + deltaTime * speed;
            while (true)
            {
                bool wraps = to >= clip.length;
                float end = wraps ? clip.length : to;
                foreach (var (time, function) in clip.events)
                {
                    if (time < from || time > end || (time == end && !wraps)) continue;
                    Engine.SendToObject(gameObject, function);
                    if (current != playing || isDestroyed) return;
                }
                if (!wraps) { stateTime = to; return; }
                // the clip loops
                to -= clip.length;
                from = 0;
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>Projects through the camera's transform and vertical field of view onto the screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0) * local.z;
            float w = h * Screen.width / Screen.height;
            return new Vector3((local.x / w + 1) / 2 * Screen.width, (local.y / h + 1) / 2 * Screen.height, local.z);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        /// <summary>Writes a line naming the clip to the log.</summary>
        public void Play() => Debug.Log("[sound] play " + (clip == null ? "(none)" : clip.name));
        public void Stop() => Debug.Log("[sound] stop " + (clip == null ? "(none)" : clip.name));
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material material;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public static class Handheld
    {
        /// <summary>
        /// This stub only writes a log line, whereas Unity's Handheld.Vibrate makes the device
        /// vibrate.
        /// </summary>
        public static void Vibrate() => Debug.Log("[device] vibrate");
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { }
        /// <summary>
        /// This stub returns the type's default, such as null for a reference type, rather than
        /// reading a Java static field as Unity does on Android.
        /// </summary>
        public T GetStatic<T>(string fieldName) => default;
        public void Call(string methodName, params object[] args) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override Component CloneComponent()
        {
            var copy = (Button)base.CloneComponent();
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }
}
