// Stand-in for Unity's ScriptableObject, TextAsset, Resources and JsonUtility: assets are files under Host.ResourcesRoot.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// Only runs the constructor; Unity's CreateInstance also calls Awake and OnEnable on the
        /// new object.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] data) { bytes = data; text = System.Text.Encoding.UTF8.GetString(data); }
    }

    // A path has no extension: PNG gives a Texture2D (or a Sprite), JSON a ScriptableObject filled by JsonUtility, any other file a TextAsset.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Host.ResourcesRoot, Path.GetDirectoryName(path) ?? ""), file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f).Equals(file, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f))
            {
                Object asset = Read(f, type);
                if (asset != null && type.IsInstanceOfType(asset))
                {
                    asset.name = Path.GetFileNameWithoutExtension(f);
                    return asset;
                }
            }
            return null;
        }

        static Object Read(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".meta") return null;
            byte[] data = File.ReadAllBytes(file);
            if (ext == ".png")
            {
                Texture2D tex = Texture2D.FromPng(data, null);
                return tex != null && type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            // Unity imports a .json file as a TextAsset, so there it never loads as a
            // ScriptableObject; here a concrete ScriptableObject type is built from it.
            if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(System.Text.Encoding.UTF8.GetString(data), so);
                return so;
            }
            return new TextAsset(data);
        }
    }

    // Unity's rules: public fields and [SerializeField] private ones, of serializable types; no properties.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Fields } }
        };

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, options);
        }

        // Sets only the fields the text names; the others keep their values.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    FieldInfo f = SerializedFields(objectToOverwrite.GetType()).FirstOrDefault(x => x.Name == p.Name);
                    if (f != null) f.SetValue(objectToOverwrite, p.Value.Deserialize(f.FieldType, options));
                }
        }

        static void Fields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (FieldInfo f in SerializedFields(info.Type))
            {
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            var fields = new System.Collections.Generic.List<FieldInfo>();
            for (Type t = type; t != null; t = t.BaseType)
                fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType)));
            return fields.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            // Nested collections such as int[][] or List<List<int>> pass this check; Unity's
            // serializer does not serialize them.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || typeof(IEnumerable).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }
    }
}
