// Stand-in for Unity's JsonUtility and serialization rules (the engine is not here): parsing is handed on
// to Newtonsoft.Json with Unity's member rules; Serialization holds those rules for the prefab loader and
// Instantiate too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        // Fields missing from the JSON keep the values the class gives them.
        public static T FromJson<T>(string json)
        {
            T result = JsonConvert.DeserializeObject<T>(json, settings);
            Serialization.AfterDeserialize(result, new HashSet<object>(ReferenceEqualityComparer.Instance));
            return result;
        }

        private class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(Serialization.Fields(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }
    }

    // Unity's serialization rules: which fields are serialized, and what its serializer does after loading.
    internal static class Serialization
    {
        private const int MaxDepth = 10;

        // Public or [SerializeField] instance fields, not readonly, not [NonSerialized], of a serializable
        // type; walking up the class chain, stopping at the engine's own base classes.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && IsSerializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            if (t.IsArray || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsPointer
                || (t.Namespace != null && t.Namespace.StartsWith("System")))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false)
                || (t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"));
        }

        // The element type of a one-dimensional array or a List<T>; null for anything else.
        internal static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return !t.IsValueType && t != typeof(string) && ElementType(t) == null
                && !typeof(Object).IsAssignableFrom(t) && IsSerializable(t);
        }

        // What Unity's serializer leaves where a field was null: "" for a string, an empty list or array,
        // a new instance of a [Serializable] class. Null for anything else (object references).
        internal static object Blank(Type t, int depth)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray && ElementType(t) != null)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (ElementType(t) != null)
            {
                return Activator.CreateInstance(t);
            }
            if (IsSerializableClass(t) && depth < MaxDepth)
            {
                object o = Activator.CreateInstance(t, true);
                FillNulls(o, depth + 1);
                return o;
            }
            return null;
        }

        // Fills the null serialized fields of obj (and of the [Serializable] objects it holds) as Unity does.
        internal static void FillNulls(object obj, int depth = 0)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                if (v == null)
                {
                    f.SetValue(obj, Blank(f.FieldType, depth));
                }
                else if (IsSerializableClass(f.FieldType) && depth < MaxDepth)
                {
                    FillNulls(v, depth + 1);
                }
            }
        }

        // Calls OnAfterDeserialize on obj and on every object it holds through serialized fields, lists and arrays.
        internal static void AfterDeserialize(object obj, HashSet<object> seen)
        {
            if (obj == null || obj.GetType().IsValueType || obj is string || !seen.Add(obj))
            {
                return;
            }
            if (obj is IList list)
            {
                foreach (object item in list)
                {
                    if (!(item is Object))
                    {
                        AfterDeserialize(item, seen);
                    }
                }
                return;
            }
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    AfterDeserialize(f.GetValue(obj), seen);
                }
            }
            if (obj is ISerializationCallbackReceiver receiver)
            {
                receiver.OnAfterDeserialize();
            }
        }
    }
}
