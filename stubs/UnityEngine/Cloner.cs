// Stand-in for the Unity engine: Instantiate of a GameObject hierarchy, as Unity copies a prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies public and [SerializeField] fields; a reference to an object inside the original
    /// hierarchy points at its clone in the copy, lists and arrays are copied.
    /// </summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            var root = original is GameObject gameObject ? gameObject : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyObjects(root, map);
            copy.name = root.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, (Component)pair.Value, map);
            copy.transform.parent = parent;
            if (copy.activeInHierarchy)
                Engine.Activated(copy);
            return map[original];
        }

        private static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            if (!source.activeSelf)
                copy.SetActive(false);
            map[source] = copy;
            var sourceTransform = (RectTransform)source.transform;
            var copyTransform = (RectTransform)copy.transform;
            copyTransform.localPosition = sourceTransform.localPosition;
            copyTransform.localScale = sourceTransform.localScale;
            copyTransform.rotation = sourceTransform.rotation;
            copyTransform.rect = sourceTransform.rect;
            map[sourceTransform] = copyTransform;
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)Engine.Create(component.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                Engine.Register(clone);
                map[component] = clone;
            }
            foreach (var child in sourceTransform.children)
                CopyObjects(child.gameObject, map).transform.parent = copyTransform;
            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            // The walk stops below Behaviour, so the clone's enabled flag is not copied and a
            // disabled component comes out enabled; Unity keeps that state in the copy.
            for (var type = source.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        field.SetValue(copy, Remap(field.GetValue(source), map));
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
                return !ReferenceEquals(obj, null) && map.TryGetValue(obj, out var mapped) ? mapped : obj;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            // A reference to a plain class instance is shared with the original here, while
            // Unity's serialization gives the clone its own copy, or none if the class is not
            // serializable.
            return value;
        }
    }
}
