// Stand-in for the Unity engine's serializer: which fields it keeps, the defaults its loader fills
// in, and the copy that Instantiate makes. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields, base classes included; delegates are never kept.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                            && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                }
                fields = list.ToArray();
                fieldCache[type] = fields;
            }
            return fields;
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        // What the loader does to a new object: no null string, array, list or serializable class.
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string))
                    {
                        value = "";
                    }
                    else if (t.IsArray)
                    {
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || IsSerializableClass(t))
                    {
                        value = Activator.CreateInstance(t, true);
                    }
                    f.SetValue(target, value);
                }
                if (value != null && IsSerializableClass(t))
                {
                    FillDefaults(value, depth + 1);
                }
            }
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        // Objects inside the cloned hierarchy become their clones; serializable classes, arrays and
        // lists are copied; an event keeps its inspector wiring, re-pointed, but no run-time listener.
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string || depth > MaxDepth)
            {
                return value;
            }
            if (value is UnityEventBase unityEvent)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(t, true);
                foreach (var call in unityEvent.persistentCalls)
                {
                    copy.persistentCalls.Add(((Object)CopyValue(call.target, map, depth), call.method, call.arguments));
                }
                return copy;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
