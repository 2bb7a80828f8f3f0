// Part of the stand-in for Unity's engine, written for this project to run the game under .NET:
// finding a script type by the name a prefab file gives.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
        static bool referencesLoaded;

        /// <summary>
        /// A type deriving from baseType named by its full name, or by its simple name when only one
        /// loaded type has it. Null (and an error logged) when unknown or ambiguous.
        /// </summary>
        internal static Type Find(string name, Type baseType)
        {
            string key = baseType.FullName + "|" + name;
            Type found;
            if (cache.TryGetValue(key, out found))
                return found;
            List<Type> candidates = Search(name, baseType);
            if (candidates.Count == 0 && !referencesLoaded)
            {
                LoadReferencedAssemblies();
                candidates = Search(name, baseType);
            }
            if (candidates.Count == 1)
                found = candidates[0];
            else if (candidates.Count > 1)
                Debug.LogError("Type name '" + name + "' is ambiguous: " + string.Join(", ", candidates.ConvertAll(t => t.FullName)) + ". Use the full name.");
            cache[key] = found;
            return found;
        }

        static List<Type> Search(string name, Type baseType)
        {
            List<Type> exact = new List<Type>();
            List<Type> simple = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                foreach (Type t in TypesOf(assembly))
                {
                    if (t == null || !baseType.IsAssignableFrom(t))
                        continue;
                    if (t.FullName == name || (t.FullName != null && t.FullName.Replace('+', '.') == name))
                        exact.Add(t);
                    else if (t.Name == name)
                        simple.Add(t);
                }
            }
            return exact.Count > 0 ? exact : simple;
        }

        static Type[] TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }

        static void LoadReferencedAssemblies()
        {
            referencesLoaded = true;
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null)
                return;
            foreach (AssemblyName n in entry.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(n);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
