// Stand-in for Unity's engine: PlayerPrefs kept in a JSON file and JsonUtility over serialized fields, without rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        /// <summary>
        /// Prefs are kept in one JSON file that maps each key to an object holding its string.
        /// Unity keeps them in the platform's own store instead, such as the registry on Windows.
        /// </summary>
        private static string FilePath => Path.Combine(Application.PrefsFolder, "prefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = Read();
                }
                return _values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value) => Set(key, value ?? string.Empty);

        public static void Save()
        {
            JsonObject root = new JsonObject();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                root[pair.Key] = new JsonObject { ["value"] = pair.Value };
            }
            Directory.CreateDirectory(Application.PrefsFolder);
            File.WriteAllText(FilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        /// <summary>
        /// ResetState has no counterpart in Unity's PlayerPrefs. It drops the cache so the next
        /// access rereads the file.
        /// </summary>
        internal static void ResetState()
        {
            _values = null;
        }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity's PlayerPrefs holds changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (!File.Exists(FilePath))
            {
                return values;
            }
            try
            {
                foreach (KeyValuePair<string, JsonNode> pair in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                {
                    values[pair.Key] = (string)pair.Value["value"];
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                Debug.LogError("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
            }
            return values;
        }
    }

    public static class JsonUtility
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            return Write(obj, obj.GetType(), 0).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            object obj = Create(type);
            return Populate(obj, type, Parse(json));
        }

        private static JsonObject Parse(string json)
        {
            try
            {
                return JsonNode.Parse(json) as JsonObject ?? throw new ArgumentException("JSON must represent an object type.");
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t.Assembly != typeof(JsonUtility).Assembly; t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            if (type.Assembly == typeof(JsonUtility).Assembly && type.IsValueType)
            {
                chain.Add(type);
            }
            return chain.SelectMany(t => t.GetFields(Flags).OrderBy(f => f.MetadataToken))
                .Where(f => !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType));
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElement(type.GetGenericArguments()[0]);
            }
            return IsElement(type);
        }

        private static bool IsElement(Type type)
        {
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
            {
                return true;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || type.IsAbstract || type.IsInterface)
            {
                return false;
            }
            if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            return type.Assembly == typeof(JsonUtility).Assembly ? type.IsValueType : type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static JsonNode Write(object obj, Type type, int depth)
        {
            if (obj == null)
            {
                obj = type == typeof(string) ? (object)string.Empty : Create(type);
            }
            if (type == typeof(string))
            {
                return JsonValue.Create((string)obj);
            }
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive)
            {
                return Primitive(obj);
            }
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                JsonArray array = new JsonArray();
                foreach (object item in (IEnumerable)obj)
                {
                    array.Add(Write(item, element, depth + 1));
                }
                return array;
            }
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            JsonObject node = new JsonObject();
            if (depth > 10)
            {
                return node;
            }
            foreach (FieldInfo field in Fields(type))
            {
                node[field.Name] = Write(field.GetValue(obj), field.FieldType, depth + 1);
            }
            return node;
        }

        internal static JsonValue Primitive(object value)
        {
            switch (value)
            {
                case bool b:
                    return JsonValue.Create(b);
                case float f:
                    return JsonValue.Create(f);
                case double d:
                    return JsonValue.Create(d);
                case string s:
                    return JsonValue.Create(s);
                case char c:
                    return JsonValue.Create((int)c);
                case ulong u:
                    return JsonValue.Create(u);
                default:
                    return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
        }

        private static object Create(Type type)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static object Populate(object obj, Type type, JsonObject node)
        {
            foreach (FieldInfo field in Fields(type))
            {
                if (node.TryGetPropertyValue(field.Name, out JsonNode value) && value != null)
                {
                    field.SetValue(obj, Read(value, field.FieldType, field.GetValue(obj)));
                }
            }
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return obj;
        }

        private static object Read(JsonNode node, Type type, object existing)
        {
            if (type == typeof(string))
            {
                return node is JsonValue v && v.TryGetValue(out string s) ? s : node.ToJsonString();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, node.GetValue<long>());
            }
            if (type == typeof(bool))
            {
                return node.GetValue<bool>();
            }
            if (type == typeof(float) || type == typeof(double))
            {
                return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(node.GetValue<decimal>(), type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                JsonArray array = node as JsonArray ?? new JsonArray();
                IList list = type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = array[i] == null ? null : Read(array[i], element, null);
                    if (type.IsArray)
                    {
                        list[i] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            if (node is JsonObject child)
            {
                return Populate(existing ?? Create(type), type, child);
            }
            return existing;
        }
    }
}
