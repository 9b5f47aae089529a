// Stand-in for Unity's engine (part 2: Object, with Instantiate's tree clone and Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool IsDead(Object o) { return (object)o == null || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsDead(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsDead(a), bn = IsDead(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override string ToString() { return IsDead(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, Tuple.Create(position, rotation)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, Tuple.Create(position, rotation)); }

        /// Destroys at the end of the current frame (or of the next frame when called between frames).
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (IsDead(go)) return;
            if (go.transform.parent != null)
            {
                Console.WriteLine("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetScene(0);
        }
    }

    /// Instantiate: clones the whole GameObject tree, copies the serialized fields (public or
    /// [SerializeField]; every field of the stand-in types) and re-points references into the tree.
    static class Cloner
    {
        const int MaxDepth = 10;

        internal static Object Clone(Object original, Tuple<Vector3, Quaternion> place)
        {
            if (Object.IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcRoot == null)
            {
                // An object that is neither a GameObject nor a Component is copied shallowly here.
                // Lists, arrays and other reference-type fields stay shared with the original, and
                // unserialized private fields keep their values. Unity instead builds the copy
                // from the serialized data, so it gets its own nested data.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            Engine.BeginBuild();
            try
            {
                GameObject root = CloneTree(srcRoot, null, map);
                root.name = srcRoot.name + "(Clone)";
                if (place != null)
                {
                    root.transform.position = place.Item1;
                    root.transform.rotation = place.Item2;
                }
                foreach (var pair in new List<KeyValuePair<object, Object>>(map))
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map, 0);
            }
            finally { Engine.EndBuild(); }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfField = src.activeSelf;
            Transform t = go.transform, st = src.transform;
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            if (parent != null) { t.p = parent; parent.kids.Add(t); go.sceneId = parent.gameObject.sceneId; }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = go.CreateComponent(c.GetType(), c is Behaviour ? ((Behaviour)c).enabledField : true);
                map[c] = nc;
            }
            foreach (Transform child in st.kids.ToArray())
                if (!child.gameObject.destroyed) CloneTree(child.gameObject, t, map);
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object src, object dst, Dictionary<object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour)
                && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    object nv;
                    if (TryCopy(f.FieldType, f.GetValue(src), map, depth, out nv)) f.SetValue(dst, nv);
                }
            }
        }

        static bool IsPlainData(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
                || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !t.ContainsGenericParameters;
        }

        static Type ListElement(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool CanSerialize(Type t)
        {
            return IsPlainData(t) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t);
        }

        static bool TryCopy(Type ft, object v, Dictionary<object, Object> map, int depth, out object nv)
        {
            nv = v;
            if (depth > MaxDepth) return false;
            if (IsPlainData(ft)) return true;
            if (typeof(Object).IsAssignableFrom(ft))
            {
                Object m;
                if (v != null && map.TryGetValue(v, out m)) nv = m;
                return true;
            }
            Type elem = ft.IsArray && ft.GetArrayRank() == 1 ? ft.GetElementType() : ListElement(ft);
            if (elem != null)
            {
                if (!CanSerialize(elem)) return false;
                IList src = (IList)v;
                int n = src == null ? 0 : src.Count;
                IList dst = ft.IsArray ? (IList)Array.CreateInstance(elem, n) : (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < n; i++)
                {
                    object e;
                    TryCopy(elem, src[i], map, depth + 1, out e);
                    if (ft.IsArray) dst[i] = e; else dst.Add(e);
                }
                nv = dst;
                return true;
            }
            if (IsSerializableClass(ft))
            {
                object inst;
                try { inst = Activator.CreateInstance(ft, true); }
                catch (Exception) { return false; }
                if (v != null) CopyFields(v, inst, map, depth + 1);
                nv = inst;
                return true;
            }
            return false;
        }
    }
}
