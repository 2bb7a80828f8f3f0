// Part of the stand-in for Unity's engine, written for this project to run the game under .NET:
// building prefab assets from "feature/element.prefab.json" files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    /// <summary>
    /// Reads a prefab file into an asset hierarchy (not in the scene, no lifecycle):
    /// { "active": bool, "components": { "Type": { "field": value } }, "children": { "a/b": {...} } }.
    /// A reference field's value is a path inside the prefab (from its root, else from the object
    /// holding the component; "" or "." is the root itself), or else the path of another prefab.
    /// Afterwards, null public or [SerializeField] reference fields get a child named after the field.
    /// </summary>
    internal static class PrefabLoader
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class PendingFields
        {
            internal Component component;
            internal JsonElement fields;
        }

        static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
        static readonly HashSet<string> loading = new HashSet<string>();
        static string currentPath;

        internal static void ClearCache()
        {
            foreach (GameObject go in cache.Values)
                go.isDestroyed = true;
            cache.Clear();
        }

        internal static GameObject Load(string path)
        {
            string file = Path.Combine(PlayerLoop.ResourcesRoot, path + ".prefab.json");
            GameObject prefab;
            if (cache.TryGetValue(file, out prefab) && !Object.IsNull(prefab))
                return prefab;
            if (!File.Exists(file) || loading.Contains(file))
                return null;
            loading.Add(file);
            string previous = currentPath;
            currentPath = path;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    int slash = path.LastIndexOf('/');
                    prefab = new GameObject(slash < 0 ? path : path.Substring(slash + 1), false);
                    List<PendingFields> pending = new List<PendingFields>();
                    ApplyStructure(prefab, doc.RootElement, pending);
                    foreach (PendingFields p in pending)
                        SetFields(p.component, p.fields, prefab);
                    foreach (Component c in prefab.GetComponentsInChildren<Component>(true))
                        AutoFill(c, 0);
                }
                cache[file] = prefab;
                return prefab;
            }
            catch (Exception e)
            {
                Debug.LogError("Prefab '" + path + "' cannot be read: " + e.Message);
                return null;
            }
            finally
            {
                loading.Remove(file);
                currentPath = previous;
            }
        }

        // ---- structure ----

        static void ApplyStructure(GameObject go, JsonElement spec, List<PendingFields> pending)
        {
            if (spec.ValueKind != JsonValueKind.Object)
            {
                Debug.LogError("Prefab '" + currentPath + "': the entry for '" + go.name + "' is not an object.");
                return;
            }
            JsonElement e;
            if (spec.TryGetProperty("active", out e))
                go.activeSelfFlag = e.ValueKind != JsonValueKind.False;
            if (spec.TryGetProperty("components", out e) && e.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    Type type = TypeFinder.Find(p.Name, typeof(Component));
                    if (type == null)
                    {
                        Debug.LogError("Prefab '" + currentPath + "': unknown component type '" + p.Name + "' on '" + go.name + "'.");
                        continue;
                    }
                    Component c = null;
                    foreach (Component existing in go.components)
                        if (existing.GetType() == type)
                            c = existing;
                    if (c == null)
                        c = Engine.AddComponent(go, type);
                    if (c != null && p.Value.ValueKind == JsonValueKind.Object)
                        pending.Add(new PendingFields { component = c, fields = p.Value });
                }
            }
            if (spec.TryGetProperty("children", out e) && e.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in e.EnumerateObject())
                    ApplyStructure(GetOrCreate(go, p.Name), p.Value, pending);
            }
        }

        static GameObject GetOrCreate(GameObject go, string path)
        {
            Transform current = go.transform;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = current.Find(part);
                if (next == null)
                {
                    GameObject child = new GameObject(part, false);
                    child.transform.SetParent(current, false);
                    next = child.transform;
                }
                current = next;
            }
            return current.gameObject;
        }

        // ---- field values ----

        static void SetFields(Component c, JsonElement fields, GameObject root)
        {
            SetMembers(c, fields, root, c.gameObject);
        }

        static void SetMembers(object target, JsonElement fields, GameObject root, GameObject holder)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                MemberInfo member = FindMember(target.GetType(), p.Name);
                if (member == null)
                {
                    Debug.LogWarning("Prefab '" + currentPath + "': " + target.GetType().Name + " has no field '" + p.Name + "'.");
                    continue;
                }
                Type memberType = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
                bool ok;
                object value = Convert(p.Value, memberType, root, holder, p.Name, out ok);
                if (!ok)
                    continue;
                try
                {
                    if (member is FieldInfo fi)
                        fi.SetValue(target, value);
                    else
                        ((PropertyInfo)member).SetValue(target, value);
                }
                catch (Exception e)
                {
                    Debug.LogError("Prefab '" + currentPath + "': cannot set " + target.GetType().Name + "." + p.Name + ": " + (e.InnerException ?? e).Message);
                }
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, InstanceFields);
                if (f != null && !f.IsLiteral)
                    return f;
                PropertyInfo p = t.GetProperty(name, InstanceFields);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                    return p;
            }
            return null;
        }

        static object Convert(JsonElement v, Type t, GameObject root, GameObject holder, string field, out bool ok)
        {
            ok = true;
            try
            {
                if (v.ValueKind == JsonValueKind.Null)
                    return t.IsValueType ? Activator.CreateInstance(t) : null;
                Type nullable = Nullable.GetUnderlyingType(t);
                if (nullable != null)
                    t = nullable;
                if (t == typeof(string))
                    return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
                if (t == typeof(bool))
                    return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.String && v.GetString().ToLowerInvariant() == "true");
                if (t.IsEnum)
                    return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble();
                    return System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
                }
                Color color;
                if (t == typeof(Color) && v.ValueKind == JsonValueKind.String && ColorUtility.TryParseHtmlString(v.GetString(), out color))
                    return color;
                if (typeof(Object).IsAssignableFrom(t) || t.IsInterface)
                    return Reference(v, t, root, holder, field);
                if (t.IsArray)
                {
                    Type element = t.GetElementType();
                    List<object> items = Items(v, element, root, holder, field);
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                if (v.ValueKind == JsonValueKind.Object)
                {
                    object instance = Activator.CreateInstance(t, true);
                    SetMembers(instance, v, root, holder);
                    return instance;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Prefab '" + currentPath + "': bad value for '" + field + "' (" + t.Name + "): " + e.Message);
                ok = false;
                return null;
            }
            Debug.LogError("Prefab '" + currentPath + "': cannot read a " + t.Name + " for '" + field + "' from " + v.GetRawText());
            ok = false;
            return null;
        }

        static List<object> Items(JsonElement v, Type element, GameObject root, GameObject holder, string field)
        {
            List<object> items = new List<object>();
            if (v.ValueKind != JsonValueKind.Array)
                throw new FormatException("an array is expected");
            foreach (JsonElement item in v.EnumerateArray())
            {
                bool ok;
                object o = Convert(item, element, root, holder, field, out ok);
                if (ok)
                    items.Add(o);
            }
            return items;
        }

        static object Reference(JsonElement v, Type t, GameObject root, GameObject holder, string field)
        {
            if (v.ValueKind != JsonValueKind.String)
                throw new FormatException("a path is expected");
            string path = v.GetString();
            bool sceneType = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t.IsInterface || t == typeof(Object);
            if (!sceneType)
                return Resources.Load(path, t);

            GameObject target;
            if (path == "" || path == ".")
                target = root;
            else
            {
                Transform found = root.transform.Find(path);
                if (found == null)
                    found = holder.transform.Find(path);
                target = found == null ? null : found.gameObject;
            }
            bool fromPrefab = false;
            if (target == null)
            {
                target = Load(path.Trim('/'));
                fromPrefab = target != null;
            }
            if (target == null)
            {
                Debug.LogWarning("Prefab '" + currentPath + "': '" + path + "' for field '" + field + "' is neither a child nor a prefab.");
                return null;
            }
            if (t == typeof(GameObject) || t == typeof(Object))
                return target;
            if (typeof(Transform).IsAssignableFrom(t))
                return target.transform;
            Component c = target.GetComponent(t);
            if (c == null)
                Debug.LogWarning("Prefab '" + currentPath + "': " + (fromPrefab ? "prefab" : "child") + " '" + path + "' for field '" + field + "' has no " + t.Name + ".");
            return c;
        }

        // ---- auto-filled references ----

        /// <summary>
        /// Gives each null public or [SerializeField] field of a script (not of the engine's own
        /// classes) what the inspector would hold: a child named after the field with a component of
        /// the field's type; null arrays and lists become empty; null strings become "".
        /// </summary>
        static void AutoFill(Component c, int depth)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    // Unity still serializes [HideInInspector] fields, so it would turn their null
                    // strings, arrays and lists into empty ones. Here such fields are skipped and
                    // keep whatever the constructor left, null included.
                    if (f.IsDefined(typeof(HideInInspector), true))
                        continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(c);
                    if (ft == typeof(string))
                    {
                        if (value == null)
                            f.SetValue(c, "");
                    }
                    else if (ft.IsArray)
                    {
                        if (value == null)
                            f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        if (value == null)
                            f.SetValue(c, Activator.CreateInstance(ft));
                    }
                    else if (IsFillable(ft) && Object.IsNull(value as Object) && depth < 3)
                    {
                        GameObject child = new GameObject(f.Name, false);
                        child.transform.SetParent(c.transform, false);
                        if (ft == typeof(GameObject))
                            f.SetValue(c, child);
                        else if (typeof(Transform).IsAssignableFrom(ft))
                            f.SetValue(c, child.transform);
                        else
                            f.SetValue(c, Engine.AddComponent(child, ft));
                        foreach (Component added in child.components.ToArray())
                            if (!(added is Transform))
                                AutoFill(added, depth + 1);
                    }
                }
            }
        }

        static bool IsFillable(Type t)
        {
            if (t == typeof(GameObject))
                return true;
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters;
        }
    }
}
