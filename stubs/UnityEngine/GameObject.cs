// Stand-in for Unity's engine (part 3: GameObject, with components, active state, Find and SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        internal int sceneId;           // 0: kept across scene loads (DontDestroyOnLoad)
        readonly Transform tr;

        /// <summary>
        /// The tag setter takes any string in this stub, unlike Unity, which throws for a tag that
        /// is not defined.
        /// </summary>
        public string tag { get; set; }
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            Engine.RegisterObject(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.p)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) Engine.RefreshActive(this);
        }

        /// <summary>
        /// An undefined tag just compares false here, unlike Unity, which also logs an error.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        internal void SetScene(int id)
        {
            sceneId = id;
            foreach (Transform c in tr.kids) c.gameObject.SetScene(id);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // A particle system comes with its renderer, as in Unity.
        public Component AddComponent(Type type)
        {
            if (type == typeof(ParticleSystem) && GetComponent<Renderer>() == null) CreateComponent(typeof(Renderer), true);
            return CreateComponent(type, true);
        }

        internal Component CreateComponent(Type type, bool enabled)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            if (c is Behaviour) ((Behaviour)c).enabledField = enabled;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (Component c in components) if (c is T) r.Add((T)(object)c);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> r)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (Component c in g.components) if (c is T) r.Add((T)(object)c);
            foreach (Transform k in g.tr.kids) Collect(k.gameObject, includeInactive, r);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.p)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                object c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)c;
            }
            return default(T);
        }

        // ---- messages ----
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// To every MonoBehaviour of the object (disabled ones too); an inactive object gets nothing.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // A missing receiver is written to standard error here, unlike Unity, which logs it as
            // an error in its own log.
            if (!(activeInHierarchy && Deliver(this, methodName, value)) && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (GameObject g in Engine.Subtree(this))
                if (g.activeInHierarchy) any |= Deliver(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool Deliver(GameObject g, string methodName, object value)
        {
            bool any = false;
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                MethodInfo m = Engine.FindMessage(b.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                Engine.Invoke(b, m, args);
            }
            return any;
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.AllObjects())
            {
                if (!g.activeInHierarchy) continue;
                Transform t = g.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == parts[i]) { t = t.p; i--; }
                if (i < 0 && (!fromRoot || t == null)) return g;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (GameObject g in Engine.AllObjects())
                if (g.activeInHierarchy && g.tag == tag) r.Add(g);
            return r.ToArray();
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }
}
