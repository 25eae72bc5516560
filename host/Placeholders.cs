// The host's part of Unity's scene loading: engine scenes and prefabs are not in the tree, so the objects a scene
// would hold are built here, and every serialized reference the scene would fill gets a blank placeholder object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Galvezo.Host
{
    public static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>A scene object: an inactive GameObject with the component, its references filled, then activated (Awake runs after the fill, as in Unity).</summary>
        public static T Create<T>(string name, Transform parent = null) where T : Component
        {
            return (T)Create(typeof(T), name, parent);
        }

        public static Component Create(Type type, string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            var component = go.AddComponent(type);
            Fill(component, 0);
            go.SetActive(active);
            return component;
        }

        /// <summary>A prefab: kept out of the scene (no lifecycle) until the code instantiates it.</summary>
        public static T Prefab<T>(string name) where T : Component
        {
            return (T)Prefab(typeof(T), name);
        }

        public static Component Prefab(Type type, string name)
        {
            var component = Create(type, name, null, false);
            Engine.RegisterResource("__prefabs/" + name + "/" + Guid.NewGuid().ToString("N"), component.gameObject);
            component.gameObject.SetActive(true);
            return component;
        }

        /// <summary>Fills the serialized references of a component that are still empty.</summary>
        public static void Fill(object target, int depth)
        {
            for (var t = target.GetType(); t != null && t.Namespace != null && !t.Namespace.StartsWith("UnityEngine"); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (f.GetValue(target) != null && !(f.GetValue(target) is Object && !(Object)f.GetValue(target))) continue;
                    var value = Blank(f.FieldType, f.Name, target as Component, depth);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        static object Blank(Type type, string name, Component owner, int depth)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (owner == null || depth > 3) return null;
            if (type == typeof(GameObject)) return Child(owner, name).gameObject;
            if (type == typeof(Transform)) return Child(owner, name);
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
            {
                var child = Child(owner, name);
                var component = child.gameObject.GetComponent(type) ?? child.gameObject.AddComponent(type);
                Fill(component, depth + 1);
                if (component is UnityEngine.UI.Button) Fill(Child(component, "label").gameObject.AddComponent<Galvezo.UI.SyncText>(), depth + 1);
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) return ScriptableObject.CreateInstance(type);
            if (!typeof(Object).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && type.GetConstructor(Type.EmptyTypes) != null && !(type.Namespace ?? "").StartsWith("System"))
                return Activator.CreateInstance(type);
            return null;
        }

        static Transform Child(Component owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go.transform;
        }
    }
}
