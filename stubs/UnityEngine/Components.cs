// Stand-in for Unity's engine (part 8: built-in components, assets, attributes and enums).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum ForceMode2D { Force, Impulse }

    /// Orthographic, one world unit per screen pixel, the screen centre on the camera.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (GameObject g in Engine.AllObjects())
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c == null || !c.isActiveAndEnabled) continue;
                    if (g.tag == "MainCamera") return c;
                    // With no active camera tagged MainCamera, this falls back to the first active
                    // camera found, unlike Unity, which then gives null.
                    if (any == null) any = c;
                }
                return any;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + p.x - Screen.width / 2f, c.y + p.y - Screen.height / 2f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(w.x - c.x + Screen.width / 2f, w.y - c.y + Screen.height / 2f, w.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }

    /// Forces change the velocity; each frame the engine moves a body that is not kinematic by it.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Force mode adds force times deltaTime straight to velocity and Impulse adds the
            // force itself. Neither divides by mass, unlike Unity, and this stub has no mass
            // property.
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
        }
    }

    /// Module values are stored on the system; Play/Stop/Clear show nothing.
    public class ParticleSystem : Component
    {
        internal bool emissionEnabled = true;
        internal MinMaxCurve rate = new MinMaxCurve(10f);
        internal Burst[] bursts = new Burst[0];
        internal int maxParticles = 1000;

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }
        public void Play() { }
        public void Stop() { }
        public void Clear() { }

        public struct Burst
        {
            public float time;
            public short minCount, maxCount;
            public Burst(float time, short minCount, short maxCount) { this.time = time; this.minCount = minCount; this.maxCount = maxCount; }
        }

        public struct MinMaxCurve
        {
            public float constantMax { get; set; }
            public MinMaxCurve(float constant) { constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rate; } set { ps.rate = value; } }
            public void SetBursts(Burst[] bursts) { ps.bursts = (Burst[])bursts.Clone(); }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = value; } }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object and sends no Awake or OnEnable, unlike Unity's
        /// CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)System.Activator.CreateInstance(typeof(T), true); }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal readonly byte[] data;

        public Texture2D(int width, int height) { this.width = width; this.height = height; data = new byte[0]; }

        /// Holds encoded image bytes; a PNG gives its size, anything else is Unity's 8x8 "bad image".
        public Texture2D(byte[] bytes)
        {
            data = bytes ?? new byte[0];
            width = height = 8;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
        }
    }
}
