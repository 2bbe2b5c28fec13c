// Stand-in for UnityEngine's Resources: each asset is a JSON file `<root>/<path>.json` under one of the
// host's Roots. {"m_Script": "Type.Name", field: value...} gives a ScriptableObject (or Texture2D, Sprite,
// AudioClip...) with its serialized fields; {"m_Script": "GameObject", "name", "active", "components":
// [{"m_Script": "Type", fields...}], "children": [...]} gives an inactive prefab template. A field of an
// Object type holds the Resources path of another asset, "#" / "#Child/Path" for an object of the same
// prefab, or an inline {"m_Script"...} asset. Art with no file is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static List<string> roots = new List<string>();
        // Loaded assets by path (placeholders by "path|Type"), so every Load gives the same object.
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // Assets outlive a Reset as they outlive a scene (the game's statics keep them); prefab
        // templates destroyed by the Reset are forgotten.
        static Resources() { EngineHost.OnReset += () => { foreach (var k in loaded.Where(p => !p.Value).Select(p => p.Key).ToList()) loaded.Remove(k); }; }

        // The Resources folders to read (a host setting); the first one holding a path wins.
        public static List<string> Roots { get => roots; set => roots = value ?? new List<string>(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            var asset = LoadFile(path, systemTypeInstance);
            return asset != null ? Match(asset, systemTypeInstance) : Placeholder(path, systemTypeInstance);
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

        // The asset at path and every asset in the folder at path and below, in path order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            var paths = new SortedSet<string>(StringComparer.Ordinal);
            foreach (var root in roots)
            {
                if (File.Exists(Path.Combine(root, path + ".json")))
                    paths.Add(path);
                var dir = Path.Combine(root, path);
                if (Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
                        paths.Add(Normalize(Path.ChangeExtension(Path.GetRelativePath(root, file), null)));
            }
            var list = new List<Object>();
            foreach (var p in paths)
            {
                var asset = Match(LoadFile(p, systemTypeInstance), systemTypeInstance);
                if (asset != null)
                    list.Add(asset);
            }
            return list.ToArray();
        }

        // Forgets the asset: the next Load reads its file again.
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
                loaded.Remove(key);
        }

        static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        static Object LoadFile(string path, Type requested)
        {
            if (loaded.TryGetValue(path, out var cached) && cached)
                return cached;
            foreach (var root in roots)
            {
                var file = Path.Combine(root, path + ".json");
                if (File.Exists(file))
                    return AssetReader.Read(JObject.Parse(File.ReadAllText(file)), path, requested);
            }
            return null;
        }

        // A prefab answers a component type with its root's component, as Unity's Load<Component> does.
        static Object Match(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset))
                return asset;
            return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.Find(type) : null;
        }

        static Object Placeholder(string path, Type type)
        {
            string key = path + "|" + type.Name, name = Path.GetFileName(path);
            if (loaded.TryGetValue(key, out var cached) && cached)
                return cached;
            Object blank = type == typeof(Sprite) ? Sprite.Blank(name, 100)
                : type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(100, 100) { name = name }
                : type == typeof(AudioClip) ? AudioClip.Blank(name, 1f)
                : type == typeof(Material) ? new Material(Shader.Find("Standard")) { name = name }
                : type == typeof(Shader) ? Shader.Find(path)
                : null;
            if (blank != null)
                loaded[key] = blank;
            return blank;
        }
    }

    // Builds assets from their JSON the way Unity deserializes them: fields by name, Awake/OnEnable after.
    static class AssetReader
    {
        static readonly Dictionary<Type, Dictionary<string, FieldInfo>> fieldMaps = new Dictionary<Type, Dictionary<string, FieldInfo>>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ReferenceConverter() },
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        });
        static GameObject prefabRoot; // the prefab being filled, for "#Child/Path" references

        // path is null for an inline asset (not cached).
        internal static Object Read(JObject json, string path, Type requested)
        {
            var script = (string)json["m_Script"];
            var name = path == null ? "" : Path.GetFileName(path);
            if (script == "GameObject" || json["components"] != null || json["children"] != null || script == null && requested == typeof(GameObject))
                return ReadPrefab(json, path, name);
            var type = script != null ? FindType(script) : requested;
            if (type == null || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)
                || type == typeof(GameObject) || script == null && (type == typeof(Object) || type == typeof(ScriptableObject)))
            {
                Debug.LogError("Resources: no asset type '" + (script ?? requested.Name) + "' for " + (path ?? "an inline asset"));
                return null;
            }
            bool so = typeof(ScriptableObject).IsAssignableFrom(type);
            var asset = so ? ScriptableObject.Construct(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            if (path != null)
                Resources.loaded[path] = asset;
            Populate(asset, json);
            if (so)
                ((ScriptableObject)asset).AwakeAndEnable();
            return asset;
        }

        // Two passes: the whole hierarchy with its components first, then the fields, so references
        // inside the prefab find their objects.
        static GameObject ReadPrefab(JObject json, string path, string name)
        {
            var pending = new List<KeyValuePair<Object, JObject>>();
            var root = Build(json, null, name, pending);
            if (path != null)
                Resources.loaded[path] = root;
            var outer = prefabRoot;
            prefabRoot = root;
            try
            {
                foreach (var p in pending)
                    Populate(p.Key, p.Value);
            }
            finally { prefabRoot = outer; }
            return root;
        }

        static GameObject Build(JObject json, Transform parent, string name, List<KeyValuePair<Object, JObject>> pending)
        {
            var go = GameObject.CreateAsset((string)json["name"] ?? name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            var claimed = new List<Component>();
            foreach (JObject c in json["components"] ?? new JArray())
            {
                var type = FindType((string)c["m_Script"]);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogError("Resources: no component type '" + c["m_Script"] + "' in prefab " + go.name);
                    continue;
                }
                // A component added already (the Transform, a RequireComponent) is the one the file describes.
                var comp = go.GetComponents<Component>().FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                claimed.Add(comp);
                pending.Add(new KeyValuePair<Object, JObject>(comp, c));
            }
            pending.Add(new KeyValuePair<Object, JObject>(go, json));
            foreach (JObject child in json["children"] ?? new JArray())
                Build(child, go.transform, "GameObject", pending);
            return go;
        }

        static void Populate(Object target, JObject json)
        {
            var type = target.GetType();
            var fields = Fields(type);
            foreach (var p in json.Properties())
            {
                if (p.Name == "m_Script" || p.Name == "components" || p.Name == "children")
                    continue;
                if (target is GameObject go && (p.Name == "active" || p.Name == "m_IsActive"))
                    go.SetActive((bool)p.Value);
                else if (fields.TryGetValue(p.Name, out var f))
                    f.SetValue(target, p.Value.ToObject(f.FieldType, serializer));
                else if (Property(type, p.Name) is PropertyInfo prop)
                    prop.SetValue(target, p.Value.ToObject(prop.PropertyType, serializer));
                else
                    Debug.LogWarning("Resources: " + type.Name + " has no serialized field '" + p.Name + "'");
            }
        }

        // A public settable property (e.g. a Transform's localPosition, a Behaviour's enabled) when no field matches.
        static PropertyInfo Property(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var prop = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (prop != null && prop.CanWrite && prop.SetMethod.IsPublic)
                    return prop;
            }
            return null;
        }

        // Unity's serialized fields, base classes' private ones included; the stand-in's own types by all
        // their fields (e.g. a Transform's m_LocalPosition, a Behaviour's m_Enabled).
        static Dictionary<string, FieldInfo> Fields(Type type)
        {
            if (fieldMaps.TryGetValue(type, out var map))
                return map;
            map = new Dictionary<string, FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsDefined(typeof(SerializeField), true);
                    if (serialized && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !map.ContainsKey(f.Name))
                        map[f.Name] = f;
                }
            return fieldMaps[type] = map;
        }

        // A full type name, or a short one naming an Object type (a script or an asset class).
        static Type FindType(string name)
        {
            if (name == null)
                return null;
            if (types.TryGetValue(name, out var found))
                return found;
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
            found = assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            foreach (var asm in assemblies)
            {
                if (found != null)
                    break;
                Type[] all;
                try { all = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types; }
                found = all.FirstOrDefault(t => t != null && t.Name == name && typeof(Object).IsAssignableFrom(t));
            }
            if (found != null)
                types[name] = found;
            return found;
        }

        static Object Resolve(string path, Type type)
        {
            Object found;
            if (path[0] == '#')
            {
                var t = !prefabRoot ? null : path.Length == 1 ? prefabRoot.transform : prefabRoot.transform.Find(path.Substring(1));
                found = t == null ? null : type.IsInstanceOfType(t.gameObject) ? t.gameObject : (Object)t.gameObject.Find(type);
            }
            else
                found = Resources.Load(path, type);
            if (found == null)
                Debug.LogWarning("Resources: no " + type.Name + " at '" + path + "'");
            return found;
        }

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).Values.Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.PropertyName = member.Name;
                p.Readable = p.Writable = true;
                p.Ignored = false;
                return p;
            }
        }

        sealed class ReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token is JObject inline)
                    return Read(inline, null, objectType);
                var path = token.Type == JTokenType.String ? (string)token : null;
                return string.IsNullOrEmpty(path) ? null : Resolve(path, objectType);
            }
        }
    }
}
