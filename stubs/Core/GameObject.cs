// Stand-in for UnityEngine.GameObject: components, active state with OnEnable/OnDisable, Find, SendMessage by reflection.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;   // for a root: its scene; null for asset templates (never active)

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, SceneManager.CreationScene, false) { }

        public GameObject(string name, params Type[] components)
            : this(name, SceneManager.CreationScene, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, SceneData scene, bool rect)
        {
            m_Name = name;
            m_Scene = scene;
            m_Transform = rect ? new RectTransform() : new Transform();
            EngineHost.Attach(m_Transform, this);
            EngineHost.s_GameObjects.Add(this);
        }

        // An inactive template outside every scene (e.g. a prefab loaded by Resources): no messages until instantiated.
        internal static GameObject CreateAsset(string name) => new GameObject(name, null, false);

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws when a tag is set that
        /// is not defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (var go = this; ; go = go.m_Transform.m_Parent.m_GameObject)
                {
                    if (!go.m_ActiveSelf) return false;
                    if (go.m_Transform.m_Parent == null) return go.m_Scene != null;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            EngineHost.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) ReplaceTransform();
                return m_Transform;
            }
            if (typeof(Transform).IsAssignableFrom(componentType) || componentType.IsAbstract) return null;
            foreach (var attr in componentType.GetCustomAttributes(true))
            {
                if (attr.GetType().Name != "RequireComponent") continue;
                foreach (var f in attr.GetType().GetFields())
                    if (f.GetValue(attr) is Type req && Find(req) == null) AddComponent(req);
            }
            // DisallowMultipleComponent is not checked in this stub, so a second copy is always
            // added, while Unity refuses it and logs an error.
            var c = (Component)Activator.CreateInstance(componentType, true);
            EngineHost.Attach(c, this);
            if (c is MonoBehaviour b) EngineHost.SyncBehaviour(b);
            return c;
        }

        // Unity swaps the Transform for a RectTransform when a UI component needs one.
        void ReplaceTransform()
        {
            var old = m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (var child in old.m_Children) { child.m_Parent = rt; rt.m_Children.Add(child); }
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.localPosition = old.m_LocalPosition;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
        }

        internal Component Find(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            foreach (var c in m_Components) if (c is T t) return t;
            foreach (var child in m_Transform.m_Children)
            {
                var found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in m_Components) if (c is T t) list.Add(t);
            foreach (var child in m_Transform.m_Children) child.m_GameObject.Collect(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                foreach (var c in t.m_GameObject.m_Components) if (c is T found) return found;
            }
            return default;
        }

        // Active objects only; a name with '/' is matched as a path ending at the object ("/a/b" starts at a root).
        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var go in EngineHost.s_GameObjects)
            {
                if (go.m_Destroyed || go.m_Name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                var t = go.m_Transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.m_GameObject.m_Name != parts[i]) break;
                }
                if (i < 0 && (!name.StartsWith("/") || t.m_Parent == null)) return go;
            }
            return null;
        }

        public void SendMessage(string methodName) => Send(methodName, false, null, SendMessageOptions.RequireReceiver, false);
        public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, false, null, options, false);
        public void BroadcastMessage(string methodName) => Send(methodName, false, null, SendMessageOptions.RequireReceiver, true);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => Send(methodName, false, null, options, true);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Send(methodName, true, parameter, options, true);

        internal void Send(string name, bool hasValue, object value, SendMessageOptions options, bool children)
        {
            if (!Deliver(name, hasValue, value, children) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // Every MonoBehaviour of an active object, disabled ones included, as Unity sends messages.
        bool Deliver(string name, bool hasValue, object value, bool children)
        {
            if (!activeInHierarchy) return false;
            bool received = false;
            foreach (var c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
                var m = hasValue ? EngineHost.FindMethod(b.GetType(), name, 1) : null;
                if (m != null)
                {
                    var p = m.GetParameters()[0].ParameterType;
                    if (value == null ? p.IsValueType : !p.IsInstanceOfType(value)) m = null;
                }
                if (m != null) EngineHost.Call(b, m, new[] { value });
                else if ((m = EngineHost.FindMethod(b.GetType(), name, 0)) != null) EngineHost.Call(b, m, null);
                else continue;
                received = true;
            }
            if (children)
                foreach (var child in m_Transform.m_Children.ToArray())
                    received |= child.m_GameObject.Deliver(name, hasValue, value, true);
            return received;
        }
    }
}
