// Part of the stand-in for Unity's engine, written for this project to run the game under .NET:
// Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;

namespace UnityStandIn
{
    /// <summary>
    /// Clones a hierarchy with its components. Each component is made with its parameterless
    /// constructor, then its instance fields are copied: references to objects inside the cloned
    /// hierarchy point at their clones, arrays and List&lt;T&gt; get new containers, UnityEvents and
    /// delegates and other collections keep the clone's own (fresh) value, and the rest is shallow.
    /// [NonSerialized] and readonly fields keep the clone's own value. The clone's Awake/OnEnable run
    /// before Instantiate returns.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = (GameObject)original;

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);

            Transform t = clone.transform;
            if (parent == null || worldPositionStays)
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }

            Engine.AddToScene(clone);
            if (parent != null)
                t.SetParent(parent, worldPositionStays);
            Engine.ActivateNew(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, GameObject parentClone, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, false);
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            CopyTransform((RectTransform)src.transform, (RectTransform)go.transform);
            if (parentClone != null)
            {
                go.transform.parentTransform = parentClone.transform;
                parentClone.transform.children.Add(go.transform);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.isDestroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachTo(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, go, map);
            return go;
        }

        static void CopyTransform(RectTransform from, RectTransform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            to.pivot = from.pivot;
            to.sizeDelta = from.sizeDelta;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour b)
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    // Every other field is copied, including private ones without
                    // [SerializeField]; Unity's clone copies only serialized fields and leaves the
                    // rest as the constructor and field initializers set them.
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    object value = f.GetValue(from);
                    object own = f.GetValue(to);
                    f.SetValue(to, Remap(value, own, map));
                }
            }
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
                || t == typeof(Object) || t == typeof(object);
        }

        static object Remap(object value, object own, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (value is Object uo)
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            if (value is UnityEventBase)
                return own ?? Activator.CreateInstance(value.GetType(), true);
            if (value is Delegate)
                return own;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), null, map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(Remap(item, null, map));
                return copy;
            }
            if (value is ICollection || value is IEnumerable && !(value is string) && type.Namespace != null && type.Namespace.StartsWith("System.Collections"))
                return own;
            // Other objects, such as instances of [Serializable] classes, are shared with the
            // original; Unity gives the clone its own copy of each serialized nested object.
            return value;
        }
    }
}
