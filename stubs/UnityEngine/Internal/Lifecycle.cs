// Part of the stand-in for Unity's engine, written for this project to run the game under .NET:
// finding and calling script messages (Awake, Start, Update...) by name, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    internal static class Lifecycle
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>
        /// The method of that name and parameter list declared on the most derived type of the chain
        /// (private ones included), or null.
        /// </summary>
        internal static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            var key = (type, name, parameters.Length > 0 ? parameters[0] : null);
            MethodInfo found;
            if (cache.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethod(name, Declared, null, parameters, null);
                if (found != null && !found.IsGenericMethodDefinition)
                    break;
                found = null;
            }
            cache[key] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, Type.EmptyTypes);
            if (m != null)
                Invoke(mb, m, null);
        }

        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name, new[] { arg.GetType() });
            if (m != null)
                Invoke(mb, m, new[] { arg });
        }

        /// <summary>
        /// Calls a method by name as Invoke and SendMessage do: without arguments,
        /// or with the one value given. Logs when there is no such method.
        /// </summary>
        internal static object CallByName(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = null;
            if (value != null)
                m = Find(mb.GetType(), name, new[] { value.GetType() });
            if (m == null)
                m = Find(mb.GetType(), name, Type.EmptyTypes);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
