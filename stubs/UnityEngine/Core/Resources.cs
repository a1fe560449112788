// Stand-in for UnityEngine.Resources and JsonUtility: a data asset is the file Assets/Resources/<path>.json beside the build,
// read with Unity's serialization rules (public and [SerializeField] fields, no properties, enums as numbers).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path + ".json");
            // Anything that is not a ScriptableObject, such as a prefab or texture, gives null
            // here, even if its file exists, unlike Unity, which loads any asset type under
            // Resources.
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(typeof(T))) return null;
            var asset = (T)(Object)ScriptableObject.CreateInstance(typeof(T));
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    public static class JsonUtility
    {
        class UnityRules : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && Plain(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }

            // References to scene objects and assets are not written as data; nor are dictionaries and delegates.
            static bool Plain(Type t)
            {
                if (t.IsArray) return Plain(t.GetElementType());
                if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) && Plain(t.GetGenericArguments()[0]);
                return !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
    }
}
