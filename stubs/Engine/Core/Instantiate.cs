// Stands in for the Unity engine (UnityEngine.dll): the copying that Object.Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies an object as Instantiate does: a GameObject with all its children and components. Fields
    /// are copied as Unity serializes them: on the engine's own components every field; on scripts the
    /// public and [SerializeField] fields of serializable types, others keeping their initial values.
    /// References to objects inside the copied tree point at the copies; [Serializable] classes are copied
    /// deeply; UnityEvents start empty, as Unity does not copy listeners added at run time.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> PlainCache = new Dictionary<Type, bool>();

        public static Object Clone(Object original, Transform parent)
        {
            GameObject rootOriginal = original as GameObject ?? (original as Component)?.gameObject;
            if (rootOriginal == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object> { { original, copy } }, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var created = new List<GameObject>();
            GameObject rootClone = CreateTree(rootOriginal, null, map, created);
            rootClone.name = rootOriginal.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            if (parent != null)
            {
                rootClone.transform.SetParent(parent, false);
            }
            foreach (GameObject go in created)
            {
                go._constructing = false;
            }
            GameObject.ActivateTree(rootClone);
            return map[original];
        }

        private static GameObject CreateTree(GameObject original, GameObject parentClone, Dictionary<Object, Object> map, List<GameObject> created)
        {
            var clone = new GameObject(original.name, original.transform is RectTransform, true);
            created.Add(clone);
            clone._activeSelf = original._activeSelf;
            clone.tag = original.tag;
            if (parentClone != null)
            {
                EngineLoop.RootList.Remove(clone);
                clone._parent = parentClone;
                parentClone._children.Add(clone);
            }
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component component in original._components)
            {
                if (component is Transform || component._destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy)._enabled = behaviour._enabled;
                }
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (GameObject child in original._children)
            {
                CreateTree(child, clone, map, created);
            }
            return clone;
        }

        private static bool IsEngineType(Type type)
        {
            return type.Assembly == typeof(Object).Assembly;
        }

        /// <summary>The fields Instantiate copies on a type.</summary>
        private static FieldInfo[] FieldsOf(Type type)
        {
            lock (FieldCache)
            {
                if (!FieldCache.TryGetValue(type, out FieldInfo[] fields))
                {
                    var list = new List<FieldInfo>();
                    for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (f.IsDefined(typeof(EngineStateAttribute), false) || f.IsInitOnly)
                            {
                                continue;
                            }
                            if (IsEngineType(t) || IsSerialized(f))
                            {
                                list.Add(f);
                            }
                        }
                    }
                    fields = list.ToArray();
                    FieldCache[type] = fields;
                }
                return fields;
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            // [SerializeReference] is not looked at in this stub: a field is copied only when
            // public or [SerializeField] and of a concrete serializable type, and then deeply,
            // unlike Unity, which stores [SerializeReference] fields of interface or abstract type
            // by reference and keeps an object shared between such fields shared in the copy.
            if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
            {
                return false;
            }
            return IsSerializableType(f.FieldType, true);
        }

        private static bool IsSerializableType(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return allowCollection && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializableType(type.GetGenericArguments()[0], false);
            }
            if (IsEngineType(type))
            {
                return type.IsValueType || type.IsSerializable;
            }
            return !type.IsAbstract && !type.IsGenericType && type.IsSerializable && type.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(type);
        }

        /// <summary>True for a struct whose fields hold no reference, such as Vector3 or Color.</summary>
        private static bool IsPlainValue(Type type)
        {
            lock (PlainCache)
            {
                if (!PlainCache.TryGetValue(type, out bool plain))
                {
                    plain = true;
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        plain &= f.FieldType.IsPrimitive || f.FieldType.IsEnum || (f.FieldType.IsValueType && f.FieldType != type && IsPlainValue(f.FieldType));
                    }
                    PlainCache[type] = plain;
                }
                return plain;
            }
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy here, unlike Unity, whose serializer cannot
            // store null for a [Serializable] class, array or list, so its copy gets a new default
            // instance or an empty collection instead.
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            // A fresh event is made, so no listener of the original carries over, not even a
            // persistent one; Unity drops only the listeners added at run time and keeps the
            // persistent listeners set in the Inspector.
            if (value is Events.UnityEventBase)
            {
                return Activator.CreateInstance(value.GetType(), true);
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || (type.IsValueType && IsPlainValue(type)))
            {
                return value;
            }
            if (type.IsArray)
            {
                var source = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(Copy(source.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(Copy(item, map, depth));
                }
                return list;
            }
            if (depth >= MaxDepth || (IsEngineType(type) && !type.IsValueType && !type.IsSerializable))
            {
                return value;
            }
            // A struct or a [Serializable] class: copied field by field.
            object result = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, result, map, depth + 1);
            return result;
        }
    }
}
