// Stand-in for Unity's Instantiate copy (the engine is not here): deep-copies a hierarchy with its
// components' serialized state, remapping references inside the copy, then brings it into the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // Only a GameObject or a Component can be copied in this stub, and anything else
            // throws, whereas Unity's Instantiate also copies other objects such as a
            // ScriptableObject or a Material.
            if (source == null)
            {
                throw new ArgumentException("Instantiate cannot copy a " + original.GetType().Name);
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var components = new List<(Component, Component)>();
            GameObject root = CopyObject(source, null, map, components);
            root.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in components)
            {
                CopyComponent(from, to, map);
            }
            Engine.BringToScene(root, parent);
            return map[original];
        }

        // Builds the copy outside the scene, so that no message runs before BringToScene.
        private static GameObject CopyObject(GameObject original, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> components)
        {
            GameObject copy = GameObject.CreateAsset(original.name);
            copy.tag = original.tag;
            var from = (RectTransform)original.transform;
            var to = (RectTransform)copy.transform;
            map[original] = copy;
            map[from] = to;
            if (parent != null)
            {
                to.SetParent(parent, false);
            }
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.anchoredPosition = from.anchoredPosition;
            foreach (Component component in original.GetComponents<Component>())
            {
                if (!(component is Transform))
                {
                    Component added = copy.AddComponentRaw(component.GetType());
                    map[component] = added;
                    components.Add((component, added));
                }
            }
            for (int i = 0; i < from.childCount; i++)
            {
                CopyObject(from.GetChild(i).gameObject, to, map, components);
            }
            if (!original.activeSelf)
            {
                copy.SetActive(false);
            }
            return copy;
        }

        // The serialized fields (the stand-in's components keep their inspector state in such fields too),
        // and enabled.
        private static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, 0));
            }
            if (from is Behaviour behaviour)
            {
                ((Behaviour)to).enabled = behaviour.enabled;
            }
        }

        // Object references into the copied hierarchy go to the copies, others stay; lists, arrays and
        // [Serializable] objects are copied; null ones come out as Unity's serializer leaves them.
        private static object Copy(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return Serialization.Blank(declared, depth);
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string)
            {
                return value;
            }
            Type element = Serialization.ElementType(type);
            if (element != null)
            {
                var items = (IList)value;
                IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = Copy(items[i], element, map, depth + 1);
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
            if (depth >= 10)
            {
                return null;
            }
            object result = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in Serialization.Fields(type))
            {
                f.SetValue(result, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
            }
            return result;
        }
    }
}
