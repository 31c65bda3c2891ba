// Stand-in for the JsonFx serializer bundled with the A* Pathfinding plug-in (Pathfinding.Serialization.JsonFx):
// JsonReader/JsonWriter and their settings, handing the work to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using NJ = Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonReaderSettings
    {
        public string TypeHintName { get; set; }
    }

    public class JsonWriterSettings
    {
        public string TypeHintName { get; set; }
    }

    public class JsonReader
    {
        private readonly string input;
        private readonly JsonReaderSettings settings;

        public JsonReader(string input) : this(input, null) { }

        public JsonReader(string input, JsonReaderSettings settings)
        {
            this.input = input ?? "";
            this.settings = settings ?? new JsonReaderSettings();
        }

        /// <summary>
        /// The typeIsHint and skipConverters flags are not read in this stub, unlike JsonFx, whose
        /// reader acts on them; here the result takes expectedType (object when null), and a type
        /// hint in the text only narrows it to a type assignable to it.
        /// </summary>
        public object Read(Type expectedType, bool typeIsHint = false, bool skipConverters = false)
        {
            if (input.Trim().Length == 0) return null;
            var serializer = TypeHints.Serializer(settings.TypeHintName);
            using (var reader = new NJ.JsonTextReader(new System.IO.StringReader(input)))
                return serializer.Deserialize(reader, expectedType ?? typeof(object));
        }
    }

    public class JsonWriter
    {
        private readonly StringBuilder output;
        private readonly JsonWriterSettings settings;

        public JsonWriter(StringBuilder output) : this(output, null) { }

        public JsonWriter(StringBuilder output, JsonWriterSettings settings)
        {
            this.output = output;
            this.settings = settings ?? new JsonWriterSettings();
        }

        public void Write(object value)
        {
            using (var writer = new System.IO.StringWriter(output))
                TypeHints.Serializer(settings.TypeHintName).Serialize(writer, value);
        }
    }

    // Public fields and properties; a struct's properties of its own type (Vector3.normalized and the like) are left out.
    internal class Members : DefaultContractResolver
    {
        public static readonly Members Instance = new Members();

        protected override IList<JsonProperty> CreateProperties(Type type, NJ.MemberSerialization memberSerialization)
        {
            var all = base.CreateProperties(type, memberSerialization);
            if (!type.IsValueType) return all;
            var kept = new List<JsonProperty>();
            foreach (var p in all) if (p.PropertyType != type) kept.Add(p);
            return kept;
        }
    }

    internal class TypeHints : NJ.JsonConverter
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private readonly string hint;
        private readonly IContractResolver resolver;

        private TypeHints(string hint, IContractResolver resolver) { this.hint = hint; this.resolver = resolver; }

        public static NJ.JsonSerializer Serializer(string hint)
        {
            var s = new NJ.JsonSerializer { ObjectCreationHandling = NJ.ObjectCreationHandling.Replace, ContractResolver = Members.Instance };
            if (!string.IsNullOrEmpty(hint)) s.Converters.Add(new TypeHints(hint, s.ContractResolver));
            return s;
        }

        public override bool CanConvert(Type t)
        {
            return !t.IsValueType && t != typeof(string) && !typeof(IEnumerable).IsAssignableFrom(t)
                && (t == typeof(object) || resolver.ResolveContract(t) is JsonObjectContract);
        }

        public override void WriteJson(NJ.JsonWriter writer, object value, NJ.JsonSerializer serializer)
        {
            var contract = resolver.ResolveContract(value.GetType()) as JsonObjectContract;
            if (contract == null) { writer.WriteValue(value); return; }
            writer.WriteStartObject();
            writer.WritePropertyName(hint);
            writer.WriteValue(value.GetType().FullName);
            foreach (var p in contract.Properties)
            {
                if (p.Ignored || !p.Readable || (p.ShouldSerialize != null && !p.ShouldSerialize(value))) continue;
                writer.WritePropertyName(p.PropertyName);
                serializer.Serialize(writer, p.ValueProvider.GetValue(value));
            }
            writer.WriteEndObject();
        }

        public override object ReadJson(NJ.JsonReader reader, Type objectType, object existing, NJ.JsonSerializer serializer)
        {
            if (reader.TokenType == NJ.JsonToken.Null) return null;
            var token = JToken.Load(reader);
            var obj = token as JObject;
            if (obj == null) return objectType == typeof(object) ? (token as JValue)?.Value ?? token : token.ToObject(objectType);
            var type = objectType;
            var name = (string)obj[hint];
            if (name != null)
            {
                var hinted = Find(name);
                if (hinted != null && objectType.IsAssignableFrom(hinted)) type = hinted;
            }
            if (type == typeof(object) || type.IsAbstract || type.IsInterface) return obj;
            var contract = resolver.ResolveContract(type) as JsonObjectContract;
            if (contract == null) return obj.ToObject(type, serializer);
            var result = contract.DefaultCreator != null ? contract.DefaultCreator() : RuntimeHelpers.GetUninitializedObject(type);
            using (var sub = obj.CreateReader()) serializer.Populate(sub, result);
            return result;
        }

        private static Type Find(string name)
        {
            lock (types)
            {
                Type t;
                if (types.TryGetValue(name, out t)) return t;
                t = Type.GetType(name);
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    if (t == null) t = asm.GetType(name);
                if (t != null) types[name] = t;
                return t;
            }
        }
    }
}
