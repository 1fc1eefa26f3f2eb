// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON for the fields Unity's serializer keeps: public and
// [SerializeField] non-public instance fields (not readonly, not [NonSerialized]) of the top-level object and of
// [Serializable] classes/structs, recursively; primitives, strings, enums (as numbers), arrays and List<T>.
// No dictionaries, no properties, no polymorphism, no null for nested objects; the top level must be an object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (IsLeaf(t) || IsList(t)) return "{}";
            var sb = new StringBuilder();
            WriteObject(sb, obj, t, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || IsLeaf(type) || IsList(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object target = Create(type);
            Overwrite(json, target);
            return target;
        }

        /// <summary>
        /// Unity exposes this overwrite as the public FromJsonOverwrite, while this stub keeps it
        /// private, so only FromJson reaches it, always with a fresh target.
        /// </summary>
        private static void Overwrite(string json, object target)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                ReadFields(doc.RootElement, target, 0);
            }
        }

        // ---- which fields and types Unity serializes ----

        private static bool IsLeaf(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

        private static bool IsList(Type t) =>
            (t.IsArray && t.GetArrayRank() == 1) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        private static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        private static bool IsCustom(Type t) =>
            !t.IsAbstract && !t.IsInterface && !t.IsPointer && (t.Attributes & TypeAttributes.Serializable) != 0
            && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t);

        private static bool IsElement(Type t) => (IsLeaf(t) && t != typeof(IntPtr) && t != typeof(UIntPtr)) || IsCustom(t);

        private static bool IsSerializable(Type t) =>
            IsElement(t) || (IsList(t) && IsElement(ElementType(t)));

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly) break;
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                                                    | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    // Fields typed as UnityEngine.Object fail this test and are dropped from both
                    // writing and reading here, while Unity writes such a reference as its
                    // instance ID.
                    if (!IsSerializable(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        private static object Create(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // ---- writing ----

        private static void NewLine(StringBuilder sb, bool pretty, int depth)
        {
            if (!pretty) return;
            sb.Append('\n').Append(' ', depth * 4);
        }

        private static void WriteObject(StringBuilder sb, object obj, Type t, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            if (depth < MaxDepth)
            {
                if (obj == null) obj = Create(t);
                foreach (FieldInfo f in Fields(t))
                {
                    if (!first) sb.Append(',');
                    first = false;
                    NewLine(sb, pretty, depth + 1);
                    WriteString(sb, f.Name);
                    sb.Append(pretty ? ": " : ":");
                    WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
                }
            }
            if (!first) NewLine(sb, pretty, depth);
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int depth)
        {
            if (IsList(t))
            {
                Type et = ElementType(t);
                sb.Append('[');
                bool first = true;
                if (v != null)
                {
                    foreach (object item in (IList)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        NewLine(sb, pretty, depth + 1);
                        WriteValue(sb, item, et, pretty, depth + 1);
                    }
                }
                if (!first) NewLine(sb, pretty, depth);
                sb.Append(']');
            }
            else if (t == typeof(string))
            {
                WriteString(sb, (string)v ?? "");
            }
            else if (t == typeof(bool))
            {
                sb.Append((bool)v ? "true" : "false");
            }
            else if (t == typeof(char))
            {
                sb.Append((int)(char)v);
            }
            else if (t == typeof(float) || t == typeof(double))
            {
                string s = t == typeof(float)
                    ? ((float)v).ToString("R", CultureInfo.InvariantCulture)
                    : ((double)v).ToString("R", CultureInfo.InvariantCulture);
                if (s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0) s += ".0";
                sb.Append(s);
            }
            else if (t.IsEnum)
            {
                sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture));
            }
            else if (t.IsPrimitive)
            {
                sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteObject(sb, v, t, pretty, depth);
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading ----

        private static void ReadFields(JsonElement e, object target, int depth)
        {
            if (depth >= MaxDepth) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out JsonElement v)) continue;
                object current = f.GetValue(target);
                if (TryRead(v, f.FieldType, current, depth, out object value)) f.SetValue(target, value);
            }
        }

        private static bool TryRead(JsonElement v, Type t, object current, int depth, out object value)
        {
            value = null;
            if (IsList(t))
            {
                if (v.ValueKind != JsonValueKind.Array) return false;
                Type et = ElementType(t);
                var items = new List<object>();
                foreach (JsonElement item in v.EnumerateArray())
                {
                    items.Add(TryRead(item, et, null, depth + 1, out object x) ? x : Create(et));
                }
                IList list;
                if (t.IsArray)
                {
                    list = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) list[i] = items[i];
                }
                else
                {
                    list = (IList)Activator.CreateInstance(t);
                    foreach (object x in items) list.Add(x);
                }
                value = list;
                return true;
            }
            if (t == typeof(string))
            {
                if (v.ValueKind == JsonValueKind.String) value = v.GetString();
                else if (v.ValueKind == JsonValueKind.Number) value = v.GetRawText();
                return value != null;
            }
            if (t == typeof(bool))
            {
                if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) value = v.GetBoolean();
                else if (Number(v, out double d)) value = d != 0;
                return value != null;
            }
            if (t.IsPrimitive || t.IsEnum)
            {
                if (!Number(v, out double d)) return false;
                if (t.IsEnum)
                {
                    value = Enum.ToObject(t, (long)d);
                }
                else if (t == typeof(float) || t == typeof(double))
                {
                    value = Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
                }
                else
                {
                    if (v.ValueKind == JsonValueKind.Number && v.TryGetInt64(out long l)) d = l;
                    try
                    {
                        value = Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
                    }
                    catch (OverflowException)
                    {
                        return false;
                    }
                }
                return true;
            }
            if (v.ValueKind != JsonValueKind.Object) return false;
            object obj = current ?? Create(t);
            ReadFields(v, obj, depth + 1);
            value = obj;
            return true;
        }

        private static bool Number(JsonElement v, out double d)
        {
            d = 0;
            if (v.ValueKind == JsonValueKind.Number) return v.TryGetDouble(out d);
            return v.ValueKind == JsonValueKind.String
                   && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }
    }
}
