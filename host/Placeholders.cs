// The host's part of Unity's scene loading: engine scenes and prefabs are not in the tree, so the objects a scene
// would hold are built here, and every serialized reference the scene would fill gets a blank placeholder object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Galvezo.Host
{
    public static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 3;

        /// <summary>A scene object: an inactive GameObject with the component, its references filled, then activated (Awake runs after the fill, as in Unity).</summary>
        public static T Create<T>(string name, Transform parent = null) where T : Component
        {
            return (T)Create(typeof(T), name, parent);
        }

        public static Component Create(Type type, string name, Transform parent = null, bool active = true)
        {
            return Create(type, name, parent, active, 0);
        }

        static Component Create(Type type, string name, Transform parent, bool active, int depth)
        {
            var go = NewObject(name, parent, type);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            var component = go.GetComponent(type) ?? go.AddComponent(type);
            Fill(component, depth);
            Named(component, depth);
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
            return Prefab(type, name, 0);
        }

        static Component Prefab(Type type, string name, int depth)
        {
            var component = Create(type, name, null, false, depth);
            Engine.RegisterResource("__prefabs/" + name + "/" + Guid.NewGuid().ToString("N"), component.gameObject);
            component.gameObject.SetActive(true);
            return component;
        }

        /// <summary>A prefab GameObject with the named (empty) children the code finds by path, e.g. "OverheadUIOrigin".</summary>
        public static GameObject PrefabObject(string name, params string[] children)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var child in children) Path(go.transform, child);
            Engine.RegisterResource("__prefabs/" + name + "/" + Guid.NewGuid().ToString("N"), go);
            go.SetActive(true);
            return go;
        }

        /// <summary>The child at a '/' path under parent, made where missing.</summary>
        public static Transform Path(Transform parent, string path)
        {
            foreach (var part in path.Split('/'))
            {
                var next = parent.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(parent, false);
                }
                parent = next;
            }
            return parent;
        }

        /// <summary>Fills the serialized references of a component that are still empty.</summary>
        public static void Fill(object target, int depth)
        {
            for (var t = target.GetType(); t != null && t.Namespace != null && !t.Namespace.StartsWith("UnityEngine"); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    var current = f.GetValue(target);
                    if (current != null && !(current is Object && !(Object)current)) continue;
                    var value = Blank(f.FieldType, f.Name, target as Component, depth);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        static object Blank(Type type, string name, Component owner, int depth)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (owner == null || depth > MaxDepth) return null;
            bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (type == typeof(GameObject)) return prefab ? PrefabObject(name) : Child(owner, name, type).gameObject;
            if (type == typeof(Transform)) return Child(owner, name, type);
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
            {
                if (prefab) return Prefab(type, name, depth + 1);
                var child = Child(owner, name, type);
                var component = child.gameObject.GetComponent(type) ?? child.gameObject.AddComponent(type);
                Fill(component, depth + 1);
                Named(component, depth);
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) return ScriptableObject.CreateInstance(type);
            if (!typeof(Object).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && type.GetConstructor(Type.EmptyTypes) != null && !(type.Namespace ?? "").StartsWith("System"))
                return Activator.CreateInstance(type);
            return null;
        }

        /// <summary>The named parts that the code looks for under a component (transform.Find, captions).</summary>
        public static void Named(Component component, int depth)
        {
            if (component is UnityEngine.UI.Button && component.transform.Find("label") == null)
                Fill(Child(component, "label", typeof(Galvezo.UI.SyncText)).gameObject.AddComponent<Galvezo.UI.SyncText>(), depth + 1);
            var dropdown = component as UnityEngine.UI.Dropdown;
            if (dropdown != null && dropdown.captionText == null)
                dropdown.captionText = Child(component, "Label", typeof(UnityEngine.UI.Text)).gameObject.AddComponent<UnityEngine.UI.Text>();
            var scroll = component as UnityEngine.UI.ScrollRect;
            if (scroll != null && scroll.viewport == null) scroll.viewport = (RectTransform)Child(component, "Viewport", typeof(RectTransform));
            if (scroll != null && scroll.content == null) scroll.content = (RectTransform)Child(scroll.viewport, "Content", typeof(RectTransform));
        }

        static Transform Child(Component owner, string name, Type type)
        {
            var go = NewObject(name, owner.transform, type);
            go.transform.SetParent(owner.transform, false);
            return go.transform;
        }

        /// <summary>A placeholder object: with a RectTransform (UI layout state kept) unless it goes under a plain Transform and is not a UI part.</summary>
        static GameObject NewObject(string name, Transform parent, Type type)
        {
            var go = new GameObject(name);
            if (parent == null || parent is RectTransform || type == typeof(RectTransform) || typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type)
                || typeof(Galvezo.UI.Window).IsAssignableFrom(type) || type == typeof(Canvas))
                go.AddComponent<RectTransform>();
            return go;
        }
    }
}
