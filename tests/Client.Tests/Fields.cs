using System;
using System.Reflection;
using UnityEngine;

namespace Client.Tests
{
    /// <summary>
    /// Does what a view's prefab does for a component the tests put on a plain object: fills its
    /// serialized fields, makes the child objects they name, and sets the static Instance that
    /// its Awake would set.
    /// </summary>
    internal static class Fields
    {
        /// <summary>Sets a field (private ones too, declared on the type or a base type).</summary>
        public static void Set(object target, string name, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>A child object of parent with a T on it (its Transform for T = Transform).</summary>
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return typeof(T) == typeof(Transform) ? (T)(Component)child.transform : child.AddComponent<T>();
        }

        /// <summary>
        /// The view a build holds under Resources at path, given to the Resources stand-in: a
        /// template with a T on it, under an inactive object so that it never wakes.
        /// </summary>
        public static T Prefab<T>(string path) where T : Component
        {
            var assets = new GameObject("Prefab assets");
            assets.SetActive(false);
            var view = Child<T>(assets, path.Substring(path.LastIndexOf('/') + 1));
            Resources.SetPrefab(path, view.gameObject);
            return view;
        }

        /// <summary>Sets the static Instance property of the instance's type to it.</summary>
        public static void SetInstance(object instance)
        {
            instance.GetType().GetProperty("Instance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, instance);
        }
    }
}
