// Stand-in for UnityEngine.Object: identity, names, Destroy/Instantiate/Find, and Unity's "destroyed == null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Base engine object with an identity, equality that treats destroyed objects as null, destroy
    /// queues, lookup by type and cloning. Destroy only queues the object for EngineHost.
    /// Instantiate hands the work to Cloner, which rebuilds the GameObject tree and maps each
    /// original component to its copy. Only then are fields copied, so references into the original
    /// tree point into the copy.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public class Object
    {
        static int s_NextId;
        int m_InstanceID;
        internal string m_Name = "";
        internal bool m_Destroyed;   // gone: compares equal to null
        internal bool m_Dying;       // OnDisable/OnDestroy running

        internal bool IsDestroyed => m_Destroyed;

        public string name
        {
            get { var c = this as Component; return c != null && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { var c = this as Component; if (c != null && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            if (m_InstanceID == 0) m_InstanceID = ++s_NextId;
            return m_InstanceID;
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => GetInstanceID();

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (other != null && o is null) return false;
            return this == o;
        }

        static bool IsNull(Object o) => o is null || o.m_Destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        // Removed at the end of the frame, or t seconds (scaled time) from now.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is null) return;
            if (t > 0f) EngineHost.s_TimedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else EngineHost.s_DestroyQueue.Add(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored, so an asset is destroyed at once; Unity refuses to
        /// destroy an asset unless it is true, and logs an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go == null || go.m_Scene == null) return;
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_Scene = SceneManager.s_DontDestroy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindAll(typeof(T), true);
            return all.Count > 0 ? (T)all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var all = FindAll(typeof(T), false);
            var result = new T[all.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)all[i];
            return result;
        }

        // Objects of active GameObjects only, as Unity's FindObject(s)OfType.
        static List<Object> FindAll(Type type, bool first)
        {
            var list = new List<Object>();
            foreach (var go in EngineHost.s_GameObjects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                else foreach (var c in go.m_Components) if (type.IsInstanceOfType(c)) list.Add(c);
                if (first && list.Count > 0) break;
            }
            return list;
        }

        public static T Instantiate<T>(T original) where T : Object
            => (T)Cloner.Instantiate(original, null, false, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)Cloner.Instantiate(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Instantiate(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Instantiate(original, parent, true, position, rotation);
    }

    // Instantiate: copies a GameObject with its children and components. Game scripts get their serialized
    // fields (public or [SerializeField], of serializable types) deep-copied as Unity's serializer does;
    // stand-in (UnityEngine) types get all fields but [NonSerialized] ones. References into the original
    // hierarchy point into the copy; delegates are never copied.
    static class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null) return CloneAsset(original, map);

            var copy = CloneTree(source, map);
            copy.m_Name = source.m_Name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }

            var t = copy.m_Transform;
            var st = source.m_Transform;
            copy.m_Scene = SceneManager.CreationScene;
            if (parent != null) t.Attach(parent);
            if (placed) { t.position = position; t.rotation = rotation; }
            else if (parent == null && st.m_Parent != null) { t.position = st.position; t.rotation = st.rotation; }
            EngineHost.Sync(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name, null, src.m_Transform is RectTransform);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.m_Transform.CopyLocal(src.m_Transform);
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                EngineHost.Attach(clone, go);
                map[c] = clone;
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                var cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        static Object CloneAsset(Object original, Dictionary<object, object> map)
        {
            var type = original.GetType();
            var copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.m_Name = original.m_Name + "(Clone)";
            copy.hideFlags = original.hideFlags;
            if (copy is ScriptableObject so) so.AwakeAndEnable();
            return copy;
        }

        static bool IsCoreType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
            {
                bool engine = t.Assembly == s_Engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!engine && !IsSerialized(f)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly) return false;
            if (!f.IsPublic)
            {
                bool marked = false;
                foreach (var a in f.GetCustomAttributes(true)) if (a.GetType().Name == "SerializeField") marked = true;
                if (!marked) return false;
            }
            var t = f.FieldType;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsAbstract || t.IsInterface || t.IsArray || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.Assembly == s_Engine || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            // A null stays null here; Unity's serializer fills a null field of a serializable
            // class with a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Type || v is Delegate) return v;
            // An instance reached twice is copied once, so shared and cyclic references survive;
            // Unity's serializer stores plain serializable classes by value, giving each field its
            // own copy.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var arr = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = arr;
                for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                return arr;
            }
            if (v is IList list && t.IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(t);
                map[v] = l;
                foreach (var e in list) if (!(e is Delegate)) l.Add(Copy(e, map));
                return l;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var d = (IDictionary)Activator.CreateInstance(t);
                map[v] = d;
                foreach (DictionaryEntry e in dict) d[Copy(e.Key, map)] = Copy(e.Value, map);
                return d;
            }
            if (!IsSerializableElement(t) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return v;
            var n = Activator.CreateInstance(t, true);
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
}
