// Stand-in for Unity's Resources (the engine is not here): loads the plain files of Resources/ —
// JSON prefabs, JSON ScriptableObject assets, TextAssets and XPM2 textures — with blank placeholders for art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Loaded assets by kind and path: Unity hands out the same asset every time.
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            string key = (prefab ? "GameObject" : type.FullName) + ":" + path;
            if (!cache.TryGetValue(key, out Object asset) || asset == null)
            {
                asset = LoadFile(path, type, prefab);
                if (asset == null)
                {
                    return null;
                }
                cache[key] = asset;
            }
            return prefab && type != typeof(GameObject) ? PrefabLoader.ComponentOf((GameObject)asset, type) : asset;
        }

        // Forgets every loaded asset (the game changes some, e.g. car data), so that Engine.Reset starts afresh.
        internal static void ClearCache()
        {
            cache.Clear();
        }

        private static Object LoadFile(string path, Type type, bool prefab)
        {
            string file = Path.Combine(RootPath, path);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // Sprites, audio clips and materials come back as blank placeholders for any path,
            // whether or not a file exists there, unlike Unity, which returns null when no asset
            // is at the path.
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
            {
                Object art = type == typeof(Material) ? new Material(path) : (Object)Activator.CreateInstance(type);
                // Placeholder art is named by its whole path, while the kinds below get only the
                // last part of the path, which is how Unity names a loaded asset.
                art.name = path;
                return art;
            }
            if (type == typeof(Texture2D))
            {
                if (!File.Exists(file + ".xpm"))
                {
                    return null;
                }
                Texture2D texture = Texture2D.FromXpm(file + ".xpm");
                texture.name = name;
                return texture;
            }
            if (!File.Exists(file + ".json"))
            {
                return null;
            }
            if (prefab)
            {
                return PrefabLoader.LoadPrefab(file + ".json", name);
            }
            if (type == typeof(TextAsset))
            {
                // A TextAsset is read only from a .json file here, whereas Unity also loads text
                // assets from .txt, .bytes and other text extensions.
                return new TextAsset(File.ReadAllText(file + ".json")) { name = name };
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return PrefabLoader.LoadAsset(file + ".json", type, name);
            }
            // A type not handled above gives null even when a .json file exists, whereas Unity
            // loads any asset type it can import.
            return null;
        }
    }

    // Reads a JSON prefab of Resources/ into a prefab asset (a hierarchy outside the scene), and
    // ScriptableObject assets (one JSON object of fields) with the same value rules.
    internal static class PrefabLoader
    {
        private static readonly HashSet<string> objectKeys = new HashSet<string>
        {
            "name", "active", "tag", "position", "rotation", "scale", "anchoredPosition", "sizeDelta", "components", "children",
        };
        private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        private class Context
        {
            public string File;
            public GameObject Root;
            public List<(Component, JObject)> Components = new List<(Component, JObject)>();
        }

        internal static GameObject LoadPrefab(string file, string name)
        {
            var ctx = new Context { File = file };
            ctx.Root = Build(Parse(file), null, name, ctx);
            // References are resolved once the whole tree exists.
            foreach ((Component component, JObject entry) in ctx.Components)
            {
                SetMembers(component, entry, ctx);
                Serialization.FillNulls(component);
                Serialization.AfterDeserialize(component, new HashSet<object>(ReferenceEqualityComparer.Instance));
            }
            return ctx.Root;
        }

        internal static ScriptableObject LoadAsset(string file, Type type, string name)
        {
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            asset.name = name;
            SetMembers(asset, Parse(file), new Context { File = file });
            Serialization.FillNulls(asset);
            Serialization.AfterDeserialize(asset, new HashSet<object>(ReferenceEqualityComparer.Instance));
            return asset;
        }

        private static JObject Parse(string file)
        {
            try
            {
                return JObject.Parse(File.ReadAllText(file));
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new InvalidDataException(file + ": " + e.Message, e);
            }
        }

        private static GameObject Build(JObject json, Transform parent, string defaultName, Context ctx)
        {
            foreach (JProperty p in json.Properties())
            {
                if (!objectKeys.Contains(p.Name))
                {
                    throw new InvalidDataException(ctx.File + ": unknown key '" + p.Name + "' on object '" + (string)json["name"] + "'");
                }
            }
            GameObject go = GameObject.CreateAsset((string)json["name"] ?? defaultName);
            var rect = (RectTransform)go.transform;
            if (parent != null)
            {
                rect.SetParent(parent, false);
            }
            if (json["tag"] != null)
            {
                go.tag = (string)json["tag"];
            }
            if (json["position"] != null)
            {
                rect.localPosition = (Vector3)Convert(json["position"], typeof(Vector3), ctx);
            }
            if (json["rotation"] != null)
            {
                rect.localEulerAngles = (Vector3)Convert(json["rotation"], typeof(Vector3), ctx);
            }
            if (json["scale"] != null)
            {
                rect.localScale = (Vector3)Convert(json["scale"], typeof(Vector3), ctx);
            }
            if (json["anchoredPosition"] != null)
            {
                rect.anchoredPosition = (Vector2)Convert(json["anchoredPosition"], typeof(Vector2), ctx);
            }
            if (json["sizeDelta"] != null)
            {
                rect.sizeDelta = (Vector2)Convert(json["sizeDelta"], typeof(Vector2), ctx);
            }
            foreach (JObject entry in json["components"] ?? new JArray())
            {
                Type type = ComponentType((string)entry["type"], ctx);
                Component component = typeof(Transform).IsAssignableFrom(type) ? rect : go.AddComponentRaw(type);
                ctx.Components.Add((component, entry));
            }
            foreach (JObject child in json["children"] ?? new JArray())
            {
                Build(child, rect, "GameObject", ctx);
            }
            if (json["active"] != null && !(bool)json["active"])
            {
                go.SetActive(false);
            }
            return go;
        }

        // A component class by name, in the stand-in and in every loaded assembly built against it (the game's).
        private static Type ComponentType(string name, Context ctx)
        {
            if (name != null && componentTypes.TryGetValue(name, out Type found))
            {
                return found;
            }
            try
            {
                Assembly.Load("Game");
            }
            catch (IOException)
            {
            }
            Assembly stubs = typeof(Object).Assembly;
            List<Type> matches = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == stubs || a.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name))
                .SelectMany(Types)
                .Where(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                .ToList();
            if (matches.Count != 1)
            {
                throw new InvalidDataException(ctx.File + ": component type '" + name + "' " + (matches.Count == 0 ? "not found" : "is ambiguous"));
            }
            return componentTypes[name] = matches[0];
        }

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        internal static Component ComponentOf(GameObject go, Type type)
        {
            return go.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        }

        // Sets the fields (public or [SerializeField]) or public settable properties named in json.
        private static void SetMembers(object target, JObject json, Context ctx)
        {
            Type type = target.GetType();
            foreach (JProperty p in json.Properties())
            {
                if (p.Name == "type" && target is Component)
                {
                    continue;
                }
                try
                {
                    FieldInfo field = Serialization.Fields(type).FirstOrDefault(f => f.Name == p.Name)
                        ?? type.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
                    PropertyInfo property = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .FirstOrDefault(x => x.Name == p.Name && x.SetMethod != null && x.SetMethod.IsPublic && x.GetIndexParameters().Length == 0);
                    if (field != null && !field.IsInitOnly)
                    {
                        field.SetValue(target, Convert(p.Value, field.FieldType, ctx));
                    }
                    else if (property != null)
                    {
                        property.SetValue(target, Convert(p.Value, property.PropertyType, ctx));
                    }
                    else
                    {
                        throw new InvalidDataException("no such field or settable property");
                    }
                }
                catch (Exception e) when (!(e is InvalidDataException && e.Message.StartsWith(ctx.File)))
                {
                    throw new InvalidDataException(ctx.File + ": " + type.Name + "." + p.Name + ": " + e.Message, e);
                }
            }
        }

        private static object Convert(JToken token, Type type, Context ctx)
        {
            if (token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Reference((string)token, type, ctx);
            }
            if (type.IsEnum)
            {
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (long)token);
            }
            Type element = Serialization.ElementType(type);
            if (element != null)
            {
                var items = (JArray)token;
                IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = Convert(items[i], element, ctx) ?? Serialization.Blank(element, 0);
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
            if (token is JArray numbers && type.IsValueType && !type.IsPrimitive)
            {
                // Vector2/3/4, Quaternion, Color: the constructor taking that many floats.
                object[] args = numbers.Select(n => (object)(float)n).ToArray();
                ConstructorInfo ctor = type.GetConstructors()
                    .FirstOrDefault(c => c.GetParameters().Length == args.Length && c.GetParameters().All(x => x.ParameterType == typeof(float)))
                    ?? throw new InvalidDataException(type.Name + " cannot be made from " + args.Length + " numbers");
                return ctor.Invoke(args);
            }
            if (token is JObject json && Serialization.IsSerializable(type) && !type.IsPrimitive)
            {
                object value = Activator.CreateInstance(type, true);
                SetMembers(value, json, ctx);
                Serialization.FillNulls(value);
                return value;
            }
            return token.ToObject(type);
        }

        // A string given for an object field: art is a placeholder of that name, a GameObject or component is
        // the object at that path under the prefab root ("" = the root), other assets load from Resources.
        private static Object Reference(string path, Type type, Context ctx)
        {
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
            {
                return Resources.Load(path, type);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (ctx.Root == null)
                {
                    throw new InvalidDataException("an asset cannot refer to scene object '" + path + "'");
                }
                Transform t = path == "" ? ctx.Root.transform : ctx.Root.transform.Find(path);
                if (t == null)
                {
                    throw new InvalidDataException("no object at path '" + path + "'");
                }
                if (type == typeof(GameObject))
                {
                    return t.gameObject;
                }
                return ComponentOf(t.gameObject, type) ?? throw new InvalidDataException("object '" + path + "' has no " + type.Name);
            }
            return Resources.Load(path, type) ?? throw new InvalidDataException("no asset '" + path + "' of type " + type.Name);
        }
    }
}
