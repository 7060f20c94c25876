// Stands in for the Unity engine (UnityEngine.dll): the base Object with Unity's null semantics,
// Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        private static int _nextInstanceId;
        private readonly int _instanceId = System.Threading.Interlocked.Increment(ref _nextInstanceId);
        private string _name = string.Empty;
        [EngineState]
        internal bool _destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value ?? string.Empty;
        }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys the object after t seconds, at the end of a frame.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject._dontDestroyOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Instantiate(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return Cloner.Clone(original, parent);
        }

        /// <summary>Copies an object the way Instantiate does.</summary>
        private static class Cloner
        {
            private static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();

            public static Object Clone(Object original, Transform parent)
            {
                GameObject rootOriginal = original as GameObject ?? (original as Component)?.gameObject;
                if (rootOriginal == null)
                {
                    Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    var plainMap = new Dictionary<Object, Object> { { original, copy } };
                    CopyFields(original, copy, plainMap);
                    copy.name = original.name + "(Clone)";
                    return copy;
                }

                var map = new Dictionary<Object, Object>();
                GameObject rootClone = CreateTree(rootOriginal, map);
                rootClone.name = rootOriginal.name + "(Clone)";
                foreach (var pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    rootClone.transform.SetParent(parent, false);
                }
                rootClone._constructing = false;
                GameObject.ActivateTree(rootClone);
                return map[original];
            }

            private static GameObject CreateTree(GameObject original, Dictionary<Object, Object> map)
            {
                var clone = new GameObject(original.name, original.transform is RectTransform, true);
                clone._activeSelf = original._activeSelf;
                clone.tag = original.tag;
                clone.layer = original.layer;
                map[original] = clone;
                map[original.transform] = clone.transform;
                foreach (Component component in original._components)
                {
                    if (component is Transform)
                    {
                        continue;
                    }
                    Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    clone.Attach(copy);
                    map[component] = copy;
                }
                foreach (GameObject child in original._children)
                {
                    GameObject childClone = CreateTree(child, map);
                    childClone._parent = clone;
                    clone._children.Add(childClone);
                }
                return clone;
            }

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
                                if (f.IsDefined(typeof(EngineStateAttribute), false) || f.IsInitOnly && f.DeclaringType == typeof(Object))
                                {
                                    continue;
                                }
                                list.Add(f);
                            }
                        }
                        fields = list.ToArray();
                        FieldCache[type] = fields;
                    }
                    return fields;
                }
            }

            private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
            {
                foreach (FieldInfo f in FieldsOf(from.GetType()))
                {
                    f.SetValue(to, Remap(f.GetValue(from), f.FieldType, map));
                }
            }

            private static object Remap(object value, Type declared, Dictionary<Object, Object> map)
            {
                if (value == null)
                {
                    return null;
                }
                if (value is Object obj)
                {
                    return map.TryGetValue(obj, out Object clone) ? clone : obj;
                }
                if (value is Events.UnityEventBase)
                {
                    // Runtime listeners are not copied by Unity; the clone gets its own empty event.
                    return Activator.CreateInstance(value.GetType(), true);
                }
                Type type = value.GetType();
                if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
                {
                    var source = (Array)value;
                    var copy = Array.CreateInstance(type.GetElementType(), source.Length);
                    for (int i = 0; i < source.Length; i++)
                    {
                        copy.SetValue(Remap(source.GetValue(i), type.GetElementType(), map), i);
                    }
                    return copy;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                    && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in (IList)value)
                    {
                        list.Add(Remap(item, null, map));
                    }
                    return list;
                }
                if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.Assembly == typeof(Object).Assembly)
                {
                    object boxed = value;
                    foreach (FieldInfo f in FieldsOf(type))
                    {
                        if (typeof(Object).IsAssignableFrom(f.FieldType))
                        {
                            f.SetValue(boxed, Remap(f.GetValue(boxed), f.FieldType, map));
                        }
                    }
                    return boxed;
                }
                return value;
            }
        }
    }

    /// <summary>Marks engine bookkeeping fields that Instantiate does not copy.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class EngineStateAttribute : Attribute
    {
    }
}
