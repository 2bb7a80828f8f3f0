// Stand-in for Unity's art and data assets (Texture, Sprite, Mesh, Material, Font, AudioClip, TextAsset,
// ScriptableObject), written for this project to run the game under .NET. Art is blank: it keeps only its
// name and sizes.
using System;

namespace UnityEngine
{
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        internal int widthValue = 2;
        internal int heightValue = 2;

        public virtual int width { get { return widthValue; } set { widthValue = value; } }
        public virtual int height { get { return heightValue; } set { heightValue = value; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            widthValue = width;
            heightValue = height;
        }

        /// <summary>
        /// Accepts any bytes and keeps a blank image of the current size.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            return true;
        }

        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Vector4 border { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        internal static Sprite Blank(string name)
        {
            Texture2D tex = new Texture2D(2, 2) { name = name };
            return new Sprite { name = name, texture = tex, rect = new Rect(0f, 0f, 2f, 2f), pivot = new Vector2(1f, 1f) };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return new Sprite
            {
                name = texture == null ? "" : texture.name,
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                border = border
            };
        }
    }

    public sealed class Mesh : Object
    {
        public Mesh()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        internal Material() { }

        public Shader shader { get; set; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class TextAsset : Object
    {
        readonly string content;
        readonly byte[] data;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            content = text ?? "";
            data = System.Text.Encoding.UTF8.GetBytes(content);
        }

        internal TextAsset(string text, byte[] bytes)
        {
            content = text;
            data = bytes;
        }

        public string text { get { return content; } }
        public byte[] bytes { get { return data; } }

        public override string ToString() { return content; }
    }

    /// <summary>
    /// A data object that is not in the scene; CreateInstance runs its constructor (field initializers).
    /// </summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = "";
            return o;
        }
    }
}
