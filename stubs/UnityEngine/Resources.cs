// Stand-in for the Unity engine: Resources (JSON data assets, prefabs from their data files and placeholders), field serialization,
// AssetBundle, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation() { }
        /// <summary>
        /// isDone is always true and progress always 1 in this stub, unlike Unity, where an
        /// operation reports false and a progress below 1 until it has finished.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }

    public sealed class Resources
    {
        static readonly Dictionary<string, KeyValuePair<DateTime, Object>> s_Cache = new Dictionary<string, KeyValuePair<DateTime, Object>>(StringComparer.OrdinalIgnoreCase);
        Resources() { }

        /// <summary>
        /// Assets are read at call time from a Resources folder beside the running program, unlike
        /// Unity, which loads them from the Resources data packed into the build; JSON files there
        /// become ScriptableObjects and other files become placeholders.
        /// </summary>
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object[] LoadAll(string path)
        {
            var full = Path.Combine(Root, path ?? "");
            var result = new List<Object>();
            if (Directory.Exists(full))
            {
                var files = Directory.GetFiles(full, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)).ToList();
                files.Sort(StringComparer.Ordinal);
                foreach (var f in files)
                {
                    var o = LoadFile(f, typeof(Object));
                    if (o != null) result.Add(o);
                }
            }
            else
            {
                var o = Load(path, typeof(Object));
                if (o != null) result.Add(o);
            }
            return result.ToArray();
        }

        internal static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            var stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
                && string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)).ToList();
            files.Sort((a, b) => (b.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? 1 : 0) - (a.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? 1 : 0));
            foreach (var f in files)
            {
                var o = LoadFile(f, type);
                if (o != null) return o;
            }
            return null;
        }

        // The game server stand-in loads its config assets on its own thread while the frame loop loads too
        static Object LoadFile(string file, Type type)
        {
            lock (s_Cache) return LoadFileLocked(file, type);
        }

        static Object LoadFileLocked(string file, Type type)
        {
            bool json = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase);
            var stamp = File.GetLastWriteTimeUtc(file);
            var key = json ? file : file + "|" + type.FullName;
            KeyValuePair<DateTime, Object> hit;
            // A cached object is reused only while the file's last write time is unchanged, so
            // editing a file on disk gives a new object on the next load, unlike Unity, where
            // Resources content cannot change while the game runs.
            if (s_Cache.TryGetValue(key, out hit) && hit.Key == stamp && (ReferenceEquals(hit.Value, null) || !hit.Value.m_Destroyed))
                return type.IsInstanceOfType(hit.Value) ? hit.Value : null;
            Object o;
            if (json)
            {
                try { o = Serialization.LoadDataAsset(File.ReadAllText(file), Path.GetFileNameWithoutExtension(file)); }
                catch (Exception ex) { Debug.LogError("Could not load " + file + ": " + ex.Message); o = null; }
            }
            else o = Placeholder(type, Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), file);
            s_Cache[key] = new KeyValuePair<DateTime, Object>(stamp, o);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }

        internal static Type TypeForExtension(string ext)
        {
            switch ((ext ?? "").ToLowerInvariant())
            {
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif": return typeof(Texture2D);
                case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": return typeof(AudioClip);
                case ".mat": return typeof(Material);
                case ".anim": return typeof(AnimationClip);
                case ".mixer": return typeof(Audio.AudioMixer);
                case ".controller": return typeof(RuntimeAnimatorController);
                case ".asset": case ".json": return null;
                default: return typeof(GameObject);
            }
        }

        /// <summary>
        /// A blank asset of the type; a prefab (".prefab") is made of what its file's data names
        /// </summary>
        internal static Object Placeholder(Type type, string name, string ext, string file)
        {
            // Non-prefab assets such as textures, audio clips and materials come back as blank
            // objects of the type, named after the file and with none of its content, unlike
            // Unity, which loads the asset's data; an extension that maps to no type, or a type
            // without a parameterless constructor, gives null.
            if (type == typeof(Object) || type.IsAbstract || type == typeof(Texture)) type = TypeForExtension(ext) ?? (type == typeof(Texture) ? typeof(Texture2D) : null);
            if (type == null) return null;
            Object o;
            // A .prefab file is read as JSON naming tag, layer, components and children, unlike
            // Unity's own serialized prefab format.
            if (type == typeof(GameObject) && string.Equals(ext, ".prefab", StringComparison.OrdinalIgnoreCase) && File.Exists(file))
                o = Serialization.LoadPrefab(File.ReadAllText(file), name);
            else if (type == typeof(GameObject)) o = new GameObject(name, true);
            else if (typeof(Component).IsAssignableFrom(type)) o = new GameObject(name, true).AddComponent(type);
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) o = (Object)Activator.CreateInstance(type, true);
            else return null;
            o.name = name;
            return o;
        }

        internal static void ClearCache() { lock (s_Cache) s_Cache.Clear(); Serialization.ClearTypes(); }
    }

    internal static class Serialization
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static bool IsSerializable(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var seen = new HashSet<string>();
            for (var t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f) && seen.Add(f.Name)) yield return f;
        }

        internal static void InitFields(object target) { InitFields(target, 0); }

        static void InitFields(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var v = DefaultFor(f.FieldType, depth);
                if (v != null) f.SetValue(target, v);
            }
        }

        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t == typeof(Gradient)) return new Gradient();
            if (t.IsClass && !t.IsAbstract && Serialization.IsSerializable(t) && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType
                && (t.Namespace == null || !t.Namespace.StartsWith("System")) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var o = Activator.CreateInstance(t);
                InitFields(o, depth + 1);
                return o;
            }
            return null;
        }

        sealed class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (typeof(Object).IsAssignableFrom(objectType)) return Fields(objectType).Cast<MemberInfo>().ToList();
                if (objectType == typeof(LayerMask)) return new List<MemberInfo> { typeof(LayerMask).GetField("mask", BindingFlags.Instance | BindingFlags.NonPublic) };
                var list = base.GetSerializableMembers(objectType);
                list.AddRange(Fields(objectType).Where(f => !f.IsPublic && !list.Contains(f)));
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo) { p.Readable = true; p.Writable = true; }
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (typeof(Object).IsAssignableFrom(objectType)) c.MemberSerialization = MemberSerialization.Fields;
                return c;
            }
        }

        sealed class ObjectRefConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String) return ((string)reader.Value).StartsWith("/") ? InPrefab((string)reader.Value, objectType) : Resources.Load((string)reader.Value, objectType);
                if (reader.TokenType == JsonToken.StartObject)
                {
                    var jo = JObject.Load(reader);
                    var cls = (string)jo["$class"];
                    var t = cls != null ? FindType(cls) : objectType;
                    if (t == null || !objectType.IsAssignableFrom(t) || !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
                    return Populate(jo, t, (string)jo["name"] ?? "");
                }
                JToken.Load(reader);
                return null;
            }
        }

        /// <summary>
        /// The prefab whose fields are being set: a field's "/" names its root, "/Child/Grandchild" an object in it
        /// </summary>
        static GameObject s_Prefab;

        static Object InPrefab(string path, Type objectType)
        {
            var t = s_Prefab == null ? null : s_Prefab.m_Transform;
            foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                t = t == null ? null : t.m_Children.Find(c => c.m_GameObject.m_Name == part);
            if (t == null) { Debug.LogError("Prefab '" + (s_Prefab == null ? "" : s_Prefab.m_Name) + "': no object " + path); return null; }
            return objectType == typeof(GameObject) ? t.m_GameObject : (Object)t.m_GameObject.GetComponentCore(objectType);
        }

        /// <summary>
        /// A prefab from its data: {"tag", "layer", "active", "components": {type name: {field: value}}, "children": {name: data}};
        /// an Animator's "clips" name the clips of its controller, a collider's "enabled": false switches it off. The fields
        /// are set once the whole prefab is made.
        /// </summary>
        internal static GameObject LoadPrefab(string json, string name)
        {
            var root = new GameObject(name, true);
            var fields = new List<KeyValuePair<Component, JObject>>();
            MakePrefabObject(root, JObject.Parse(json), fields);
            var outer = s_Prefab;
            s_Prefab = root;
            try
            {
                foreach (var f in fields)
                    using (var r = f.Value.CreateReader()) Serializer.Populate(r, f.Key);
            }
            finally { s_Prefab = outer; }
            return root;
        }

        static void MakePrefabObject(GameObject go, JObject data, List<KeyValuePair<Component, JObject>> fields)
        {
            go.tag = (string)data["tag"] ?? go.tag;
            go.layer = (int?)data["layer"] ?? go.layer;
            go.m_ActiveSelf = (bool?)data["active"] ?? true;
            foreach (var p in ((JObject)data["components"] ?? new JObject()).Properties())
            {
                var type = FindType(p.Name, typeof(Component));
                if (type == null) { Debug.LogError("Prefab '" + go.name + "': component " + p.Name + " not found"); continue; }
                var c = go.GetComponentCore(type) ?? go.AddComponent(type);
                var set = (JObject)p.Value;
                var clips = set["clips"] as JArray;
                var enabled = (bool?)set["enabled"];
                if (enabled != null && c is Collider) ((Collider)c).enabled = enabled.Value;
                else if (c is Animator && clips != null)
                    ((Animator)c).runtimeAnimatorController = new RuntimeAnimatorController { m_Clips = clips.Select(n => new AnimationClip { m_Name = (string)n }).ToArray() };
                else
                    fields.Add(new KeyValuePair<Component, JObject>(c, set));
            }
            foreach (var p in ((JObject)data["children"] ?? new JObject()).Properties())
            {
                var child = new GameObject(p.Name, true);
                child.m_Transform.SetParentRaw(go.m_Transform);
                MakePrefabObject(child, (JObject)p.Value, fields);
            }
        }

        static JsonSerializer s_Serializer;

        static JsonSerializer Serializer
        {
            get
            {
                if (s_Serializer == null)
                {
                    var s = new JsonSerializerSettings
                    {
                        ContractResolver = new Resolver(),
                        ObjectCreationHandling = ObjectCreationHandling.Replace,
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                        MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                        TypeNameHandling = TypeNameHandling.None
                    };
                    s.Converters.Add(new StringEnumConverter());
                    s.Converters.Add(new ObjectRefConverter());
                    s_Serializer = JsonSerializer.Create(s);
                }
                return s_Serializer;
            }
        }

        internal static Object LoadDataAsset(string json, string name)
        {
            var jo = JObject.Parse(json);
            var cls = (string)jo["$class"];
            if (cls == null) return null;
            var t = FindType(cls);
            if (t == null) { Debug.LogError("Data asset '" + name + "': type " + cls + " not found"); return null; }
            if (!typeof(ScriptableObject).IsAssignableFrom(t)) { Debug.LogError("Data asset '" + name + "': " + cls + " is not a ScriptableObject"); return null; }
            return Populate(jo, t, name);
        }

        static ScriptableObject Populate(JObject jo, Type t, string name)
        {
            jo = (JObject)jo.DeepClone();
            jo.Remove("$class");
            var so = ScriptableObject.Construct(t);
            using (var r = jo.CreateReader()) Serializer.Populate(r, so);
            so.m_Name = name;
            so.Wake();
            return so;
        }

        internal static void ClearTypes() { lock (s_Types) s_Types.Clear(); }

        internal static Type FindType(string name) { return FindType(name, typeof(ScriptableObject)); }

        /// <summary>
        /// The type of that full name, else of that name among the kind's types
        /// </summary>
        internal static Type FindType(string name, Type kind)
        {
            lock (s_Types)
            {
                Type t;
                if (s_Types.TryGetValue(kind.Name + ":" + name, out t)) return t;
                t = Search(name, kind, AppDomain.CurrentDomain.GetAssemblies());
                if (t == null)
                {
                    var more = new List<Assembly>();
                    foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                        foreach (var r in a.GetReferencedAssemblies())
                            try { more.Add(Assembly.Load(r)); } catch (Exception) { }
                    foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                        try { more.Add(Assembly.Load(AssemblyName.GetAssemblyName(dll))); } catch (Exception) { }
                    t = Search(name, kind, more);
                }
                s_Types[kind.Name + ":" + name] = t;
                return t;
            }
        }

        static Type Search(string name, Type kind, IEnumerable<Assembly> assemblies)
        {
            Type byShort = null;
            foreach (var a in assemblies)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                catch (Exception) { continue; }
                foreach (var t in types)
                {
                    if (t.FullName == name) return t;
                    if (byShort == null && t.Name == name && kind.IsAssignableFrom(t)) byShort = t;
                }
            }
            return byShort;
        }
    }

    public class AssetBundle : Object
    {
        internal readonly List<string> m_Assets = new List<string>();
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal AssetBundle() { }

        internal static AssetBundle FromBytes(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            try
            {
                // Bundle bytes are read as UTF-8 JSON holding a name and a list of asset paths,
                // unlike Unity, which reads its own binary bundle format.
                var jo = JObject.Parse(Encoding.UTF8.GetString(bytes));
                var b = new AssetBundle { m_Name = (string)jo["name"] ?? "" };
                var arr = jo["assets"] as JArray;
                if (arr != null) foreach (var a in arr) b.m_Assets.Add((string)a);
                return b;
            }
            catch (Exception ex) { Debug.LogError("Failed to decompress data for the AssetBundle: " + ex.Message); return null; }
        }

        static string Stem(string s) { return Path.GetFileNameWithoutExtension(s ?? ""); }

        public Object LoadAsset(string name)
        {
            if (m_Destroyed || name == null) return null;
            var entry = m_Assets.FirstOrDefault(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase))
                ?? m_Assets.FirstOrDefault(a => string.Equals(Stem(a), Stem(name), StringComparison.OrdinalIgnoreCase));
            if (entry == null) return null;
            Object o;
            if (!m_Loaded.TryGetValue(entry, out o) || Object.IsNull(o))
                m_Loaded[entry] = o = Resources.Placeholder(typeof(Object), Stem(entry), Path.GetExtension(entry), Path.Combine(Resources.Root, entry)) ?? new GameObject(Stem(entry), true);
            return o;
        }

        public Object[] LoadAllAssets() { return m_Assets.Select(LoadAsset).Where(o => o != null).ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in m_Loaded.Values) Engine.DestroyNow(o);
            m_Loaded.Clear();
            m_Destroyed = true;
        }
    }
}
