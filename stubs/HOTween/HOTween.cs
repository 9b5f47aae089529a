// Stand-in for HOTween (Holoville): named fields/properties tweened on the game clock by a hidden runner.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType { Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInExpo, EaseInBack, EaseOutBack, EaseOutBounce }

    public interface IHOTweenComponent
    {
        void Kill();
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;

        public TweenParms Prop(string propName, object endValue)
        {
            props.Add(new KeyValuePair<string, object>(propName, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }
    }

    public class Tweener : IHOTweenComponent
    {
        class PropTween { public MemberInfo member; public Type type; public object endValue; public float[] from, to; }

        internal readonly object target;
        readonly float duration, delay;
        readonly EaseType ease;
        readonly bool relative;
        readonly float shakePeriod = -1f; // >= 0: a shake from the given value back to the current one
        readonly List<PropTween> props = new List<PropTween>();
        float elapsed;
        bool started;
        internal bool done;

        internal Tweener(object target, float duration, IEnumerable<KeyValuePair<string, object>> props, EaseType ease, bool relative, float delay, float shakePeriod = -1f)
        {
            this.target = target; this.duration = duration; this.ease = ease; this.relative = relative; this.delay = delay; this.shakePeriod = shakePeriod;
            foreach (KeyValuePair<string, object> p in props)
            {
                Type t = target.GetType();
                PropertyInfo pi = t.GetProperty(p.Key, BindingFlags.Public | BindingFlags.Instance);
                FieldInfo fi = pi == null ? t.GetField(p.Key, BindingFlags.Public | BindingFlags.Instance) : null;
                if (pi == null && fi == null) { Debug.LogError("HOTween: " + t.Name + " has no property " + p.Key); continue; }
                this.props.Add(new PropTween { member = (MemberInfo)pi ?? fi, type = pi != null ? pi.PropertyType : fi.FieldType, endValue = p.Value });
            }
        }

        public void Kill() { done = true; }

        // Advances by dt; returns false once the tween is finished or its target is gone.
        internal bool Step(float dt)
        {
            if (done || (target is UnityEngine.Object o && o == null)) return false;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started) Begin();
            float p = duration <= 0f ? 1f : MathF.Min(1f, (elapsed - delay) / duration);
            foreach (PropTween pt in props)
            {
                float[] v = new float[pt.to.Length];
                for (int i = 0; i < v.Length; i++)
                {
                    if (p >= 1f) v[i] = pt.to[i];
                    else if (shakePeriod >= 0f) v[i] = pt.to[i] + (pt.from[i] - pt.to[i]) * MathF.Pow(2f, -10f * p) * MathF.Cos(2f * MathF.PI * p * duration / MathF.Max(shakePeriod, 0.01f));
                    else v[i] = pt.from[i] + (pt.to[i] - pt.from[i]) * Ease(ease, p);
                }
                Set(pt, FromFloats(pt.type, v));
            }
            if (p >= 1f) done = true;
            return !done;
        }

        void Begin()
        {
            started = true;
            foreach (PropTween pt in props)
            {
                float[] current = ToFloats(pt.type, pt.member is PropertyInfo pi ? pi.GetValue(target) : ((FieldInfo)pt.member).GetValue(target));
                float[] given = ToFloats(pt.type, pt.endValue);
                bool angles = pt.type == typeof(Quaternion);
                float[] moved = new float[given.Length];
                for (int i = 0; i < given.Length; i++)
                    moved[i] = relative ? current[i] + given[i] : angles ? current[i] + DeltaAngle(current[i], given[i]) : given[i];
                if (shakePeriod >= 0f) { pt.from = moved; pt.to = current; }
                else { pt.from = current; pt.to = moved; }
            }
        }

        void Set(PropTween pt, object value)
        {
            if (pt.member is PropertyInfo pi) pi.SetValue(target, value);
            else ((FieldInfo)pt.member).SetValue(target, value);
        }

        // Quaternions are tweened through their Euler angles; a Vector3 given for one is taken as Euler angles.
        static float[] ToFloats(Type type, object v)
        {
            if (v is Quaternion q) v = q.eulerAngles;
            if (v is Vector3 v3) return new[] { v3.x, v3.y, v3.z };
            if (v is Vector2 v2) return new[] { v2.x, v2.y };
            if (v is Color c) return new[] { c.r, c.g, c.b, c.a };
            return new[] { Convert.ToSingle(v) };
        }

        static object FromFloats(Type type, float[] a)
        {
            if (type == typeof(Quaternion)) return Quaternion.Euler(new Vector3(a[0], a[1], a[2]));
            if (type == typeof(Vector3)) return new Vector3(a[0], a[1], a[2]);
            if (type == typeof(Vector2)) return new Vector2(a[0], a[1]);
            if (type == typeof(Color)) return new Color(a[0], a[1], a[2], a[3]);
            return Convert.ChangeType(a[0], type);
        }

        static float DeltaAngle(float a, float b) { return ((b - a) % 360f + 540f) % 360f - 180f; }

        static float Ease(EaseType e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case EaseType.EaseInSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case EaseType.EaseOutSine: return MathF.Sin(t * MathF.PI / 2f);
                case EaseType.EaseInOutSine: return (1f - MathF.Cos(MathF.PI * t)) / 2f;
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOutQuad: return t * (2f - t);
                case EaseType.EaseInExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
                case EaseType.EaseOutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case EaseType.EaseOutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static GameObject runner;

        public static Tweener To(object target, float duration, string propName, object endValue, bool isRelative = false, EaseType easeType = EaseType.EaseOutQuad, float delay = 0f)
        {
            return Add(new Tweener(target, duration, new[] { new KeyValuePair<string, object>(propName, endValue) }, easeType, isRelative, delay));
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return Add(new Tweener(target, duration, parms.props, parms.ease, false, 0f));
        }

        /// <summary>Jumps the property to fromValue and shakes it back to its current value, dying out.</summary>
        public static Tweener Shake(object target, float duration, string propName, object fromValue, float amplitude, float period)
        {
            // The amplitude is ignored here, whereas HOTween passes both amplitude and period to
            // an elastic ease.
            return Add(new Tweener(target, duration, new[] { new KeyValuePair<string, object>(propName, fromValue) }, EaseType.Linear, false, 0f, period));
        }

        public static int Kill()
        {
            int n = tweens.Count;
            foreach (Tweener t in tweens) t.Kill();
            tweens.Clear();
            return n;
        }

        public static int Kill(object target)
        {
            return tweens.RemoveAll(t => { if (!ReferenceEquals(t.target, target)) return false; t.Kill(); return true; });
        }

        public static bool IsTweening(object target)
        {
            return tweens.Exists(t => !t.done && ReferenceEquals(t.target, target));
        }

        public static List<IHOTweenComponent> GetAllTweens()
        {
            return tweens.FindAll(t => !t.done).ConvertAll(t => (IHOTweenComponent)t);
        }

        static Tweener Add(Tweener t)
        {
            if (runner == null)
            {
                runner = new GameObject("HOTweenRunner");
                runner.AddComponent<HOTweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(runner);
            }
            tweens.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            foreach (Tweener t in tweens.ToArray())
                if (!t.Step(dt)) tweens.Remove(t);
        }
    }

    internal class HOTweenRunner : MonoBehaviour
    {
        void Update() { HOTween.Update(Time.deltaTime); }
    }
}

namespace Holoville.HOTween.Core { internal static class NamespaceMarker { } }

namespace Holoville.HOTween.Plugins { internal static class NamespaceMarker { } }
