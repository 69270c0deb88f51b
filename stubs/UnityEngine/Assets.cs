// Stand-in for Unity's Resources, PlayerPrefs and JsonUtility, and its serializer's defaults (no engine here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // What Unity's serializer sees: public fields and [SerializeField] non-public ones, not static,
    // readonly or [NonSerialized], on the type and its bases.
    internal static class Serialization
    {
        private const int MaxDepth = 7;

        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsSerialized(FieldInfo field)
        {
            // Unlike Unity's serializer, which skips fields of types it cannot serialize, such as
            // a Dictionary or an interface type without SerializeReference, this check never looks
            // at the field's type, so such fields are included here and written or read by
            // Newtonsoft.
            return !field.IsStatic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), false));
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (serializedFields)
            {
                FieldInfo[] fields;
                if (serializedFields.TryGetValue(type, out fields))
                {
                    return fields;
                }
                var list = new List<FieldInfo>();
                var names = new HashSet<string>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(f) && names.Add(f.Name))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                serializedFields[type] = fields;
                return fields;
            }
        }

        // A plain [Serializable] class of the game's (not an engine Object, not a System type).
        internal static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.IsArray && type != typeof(string)
                && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && !type.ContainsGenericParameters
                && type.IsDefined(typeof(SerializableAttribute), false)
                && (type.Namespace == null || !type.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        // Null [Serializable] class fields get new instances, null arrays and lists empty ones.
        internal static void FillDefaults(object target)
        {
            FillDefaults(target, 0);
        }

        private static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                object current = field.GetValue(target);
                if (current != null)
                {
                    FillNested(current, depth);
                    continue;
                }
                object value = MakeDefault(field.FieldType, depth);
                if (value != null)
                {
                    field.SetValue(target, value);
                }
            }
        }

        // Instances already there (from an initializer or the JSON) get their own nulls filled too.
        private static void FillNested(object value, int depth)
        {
            if (depth >= MaxDepth)
            {
                return;
            }
            if (IsSerializableClass(value.GetType()))
            {
                FillDefaults(value, depth + 1);
            }
            else if (value is System.Collections.IList list && !(value is Array array && array.GetType().GetElementType().IsValueType))
            {
                foreach (object item in list)
                {
                    if (item != null && IsSerializableClass(item.GetType()))
                    {
                        FillDefaults(item, depth + 1);
                    }
                }
            }
        }

        private static object MakeDefault(Type type, int depth)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (depth < MaxDepth && IsSerializableClass(type)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object value = Activator.CreateInstance(type, true);
                FillDefaults(value, depth + 1);
                return value;
            }
            return null;
        }

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Culture = CultureInfo.InvariantCulture
        };
    }

    // Newtonsoft members as Unity's serializer has them, plus, for types of this stand-in assembly
    // (placeholder assets such as Texture or AudioClip), public properties with a public setter.
    internal sealed class UnityContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            var names = new HashSet<string>();
            foreach (FieldInfo field in Serialization.SerializedFields(objectType))
            {
                names.Add(field.Name);
                members.Add(field);
            }
            for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly != typeof(Object).Assembly || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
                {
                    continue;
                }
                foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (property.GetIndexParameters().Length == 0 && property.GetGetMethod() != null
                        && property.GetSetMethod() != null && names.Add(property.Name))
                    {
                        members.Add(property);
                    }
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            return property;
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            // Engine objects are plain objects here, even a Transform that enumerates its children.
            if (typeof(Object).IsAssignableFrom(objectType))
            {
                return CreateObjectContract(objectType);
            }
            return base.CreateContract(objectType);
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (typeof(ScriptableObject).IsAssignableFrom(objectType) && !objectType.IsAbstract)
            {
                contract.DefaultCreator = () => ScriptableObject.CreateInstance(objectType);
            }
            return contract;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonConvert.SerializeObject(obj, Formatting.None, Serialization.Settings);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            // Unity's FromJson throws for a top-level array or primitive and for types derived
            // from UnityEngine.Object, but Newtonsoft here reads them all, and it creates a
            // ScriptableObject type through CreateInstance.
            T value = JsonConvert.DeserializeObject<T>(json, Serialization.Settings);
            if (value != null)
            {
                Serialization.FillDefaults(value);
            }
            return value;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        // Every *.json in Resources/<path> beside the program, as a T (ScriptableObjects made by
        // CreateInstance), named after its file unless the JSON names it. Each file loads once.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            string[] files = Directory.GetFiles(folder, "*.json");
            Array.Sort(files, StringComparer.Ordinal);
            var result = new List<T>();
            foreach (string file in files)
            {
                T asset = Load<T>(file);
                if (asset != null)
                {
                    result.Add(asset);
                }
            }
            return result.ToArray();
        }

        private static T Load<T>(string file) where T : Object
        {
            var key = (Path.GetFullPath(file), typeof(T));
            Object cached;
            if (loaded.TryGetValue(key, out cached) && cached != null)
            {
                return (T)cached;
            }
            try
            {
                T asset = typeof(ScriptableObject).IsAssignableFrom(typeof(T))
                    ? (T)(Object)ScriptableObject.CreateInstance(typeof(T))
                    : (T)Activator.CreateInstance(typeof(T), true);
                asset.name = Path.GetFileNameWithoutExtension(file);
                JsonConvert.PopulateObject(File.ReadAllText(file), asset, Serialization.Settings);
                Serialization.FillDefaults(asset);
                loaded[key] = asset;
                return asset;
            }
            catch (Exception e)
            {
                Debug.LogError("Could not load " + file + " as " + typeof(T).Name + ": " + e.Message);
                return null;
            }
        }
    }

    // Strings kept in PlayerPrefs.json in the current directory, written on every change.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    string path = Path.Combine(Directory.GetCurrentDirectory(), FileName);
                    if (File.Exists(path))
                    {
                        try
                        {
                            values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                                ?? new Dictionary<string, string>();
                        }
                        catch (JsonException e)
                        {
                            Debug.LogError("Could not read " + FileName + ": " + e.Message);
                        }
                    }
                }
                return values;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Write();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        public static void Save()
        {
            Write();
        }

        private static void Write()
        {
            string path = Path.Combine(Directory.GetCurrentDirectory(), FileName);
            File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
