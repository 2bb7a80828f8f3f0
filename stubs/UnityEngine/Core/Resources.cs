// Stand-in for Unity's UnityEngine.Resources, written for this project to run the game under .NET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Loads from UnityStandIn.PlayerLoop.ResourcesRoot: a GameObject from "path.prefab.json", a
    /// TextAsset from a text file, and art (Sprite, Texture, AudioClip...) as a blank placeholder named
    /// after the path, which is never null.
    /// </summary>
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Type type = systemTypeInstance ?? typeof(Object);

            if (type == typeof(GameObject))
            {
                GameObject prefab = PrefabLoader.Load(path);
                if (prefab == null)
                    Debug.LogWarning("Resources.Load: no prefab '" + path + "' (looked for " + Path.Combine(PlayerLoop.ResourcesRoot, path + ".prefab.json") + ")");
                return prefab;
            }
            if (typeof(TextAsset).IsAssignableFrom(type))
                return LoadText(path);
            // With typeof(Object) this makes a plain placeholder Object, where Unity returns the
            // asset actually stored at the path.
            return Placeholder(path, type);
        }

        static string Normalize(string path)
        {
            return (path ?? "").Trim().Replace('\\', '/').Trim('/');
        }

        static TextAsset LoadText(string path)
        {
            string key = "text|" + path;
            Object cached;
            if (assets.TryGetValue(key, out cached))
                return (TextAsset)cached;
            string file = null;
            string exact = Path.Combine(PlayerLoop.ResourcesRoot, path);
            // A path that already carries its extension also matches here; Unity's Resources paths
            // leave the extension out, so such a path finds nothing there.
            if (File.Exists(exact))
                file = exact;
            foreach (string ext in textExtensions)
                if (file == null && File.Exists(exact + ext))
                    file = exact + ext;
            if (file == null)
                return null;
            byte[] bytes = File.ReadAllBytes(file);
            string text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
            TextAsset asset = new TextAsset(text, bytes) { name = LastSegment(path) };
            assets[key] = asset;
            return asset;
        }

        internal static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + "|" + path;
            Object cached;
            if (assets.TryGetValue(key, out cached))
                return cached;
            string name = LastSegment(path);
            Object o;
            if (type == typeof(Sprite))
                o = Sprite.Blank(name);
            else if (type == typeof(Texture) || type == typeof(Texture2D))
                o = new Texture2D(2, 2) { name = name };
            else
            {
                try
                {
                    o = (Object)Activator.CreateInstance(type, true);
                    o.name = name;
                }
                catch (Exception)
                {
                    Debug.LogWarning("Resources.Load: cannot make a placeholder " + type.Name + " for '" + path + "'");
                    return null;
                }
            }
            assets[key] = o;
            return o;
        }

        static string LastSegment(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        internal static void ClearCache()
        {
            assets.Clear();
        }
    }
}
