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
        /// <summary>Member name that holds an object's type; null for none.</summary>
        public string TypeHintName { get; set; }
    }

    public class JsonWriterSettings
    {
        /// <summary>Member name under which each object's type (its full name) is written; null for none.</summary>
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

        /// <summary>Reads the whole input as expectedType (typeIsHint and skipConverters change nothing here).</summary>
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

        /// <summary>Appends value as JSON to the output; public fields and properties are written.</summary>
        public void Write(object value)
        {
            using (var writer = new System.IO.StringWriter(output))
                TypeHints.Serializer(settings.TypeHintName).Serialize(writer, value);
        }
    }

    /// <summary>Newtonsoft set-up; with a hint name, plain objects carry their type's full name under it.</summary>
    internal class TypeHints : NJ.JsonConverter
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private readonly string hint;
        private readonly IContractResolver resolver;

        private TypeHints(string hint, IContractResolver resolver) { this.hint = hint; this.resolver = resolver; }

        public static NJ.JsonSerializer Serializer(string hint)
        {
            var s = new NJ.JsonSerializer { ObjectCreationHandling = NJ.ObjectCreationHandling.Replace };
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
            var contract = (JsonObjectContract)resolver.ResolveContract(type);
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
