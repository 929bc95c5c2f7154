// Stand-in for the Unity engine: JsonUtility (public and [SerializeField] fields; Matrix4x4 as e00..e33). Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint }))
                Write(w, obj);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement, type, null);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json)) Read(doc.RootElement, objectToOverwrite.GetType(), objectToOverwrite);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            // Field types are not checked for [Serializable] here, so nested classes without it
            // are still written and read, unlike Unity, which skips them.
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized);
        }

        // Matrix4x4 fields m<row><col> are written e<row><col>
        static string Key(FieldInfo f) { return f.DeclaringType == typeof(Matrix4x4) ? "e" + f.Name.Substring(1) : f.Name; }

        static void Write(Utf8JsonWriter w, object value)
        {
            // Strings, numbers and lists are written directly even as the top-level value here,
            // whereas Unity's ToJson only supports an object at the top.
            switch (value)
            {
                case null: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case IConvertible c when value.GetType().IsPrimitive: w.WriteNumberValue(c.ToInt64(null)); return;
                case IList list:
                    w.WriteStartArray();
                    foreach (var item in list) Write(w, item);
                    w.WriteEndArray();
                    return;
            }
            w.WriteStartObject();
            foreach (var f in Fields(value.GetType()))
            {
                w.WritePropertyName(Key(f));
                Write(w, f.GetValue(value));
            }
            w.WriteEndObject();
        }

        // the items as an array or list of the given type
        internal static object Collection(Type type, Type itemType, List<object> items)
        {
            if (type.IsArray)
            {
                var array = Array.CreateInstance(itemType, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in items) list.Add(item);
            return list;
        }

        static object Read(JsonElement e, Type type, object target)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                return Collection(type, itemType, e.EnumerateArray().Select(i => Read(i, itemType, null)).ToList());
            }
            object obj = target ?? Activator.CreateInstance(type, true);
            foreach (var f in Fields(type))
                if (e.TryGetProperty(Key(f), out var v)) f.SetValue(obj, Read(v, f.FieldType, null));
            return obj;
        }
    }
}
