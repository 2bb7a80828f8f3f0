// Stand-in for Unity's art and data assets (Texture, Sprite, Mesh, AudioClip, TextAsset, ScriptableObject),
// written for this project to run the game under .NET. Art is blank: it keeps only its name and sizes.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int widthValue = 2;
        internal int heightValue = 2;

        public int width { get { return widthValue; } }
        public int height { get { return heightValue; } }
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

        internal static Sprite Blank(string name)
        {
            Texture2D tex = new Texture2D(2, 2) { name = name };
            return new Sprite { name = name, texture = tex, rect = new Rect(0f, 0f, 2f, 2f) };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture == null ? "" : texture.name, texture = texture, rect = rect };
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }
    }

    public sealed class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        readonly string content;
        readonly byte[] data;

        internal TextAsset(string text, byte[] bytes)
        {
            content = text;
            data = bytes;
        }

        public string text { get { return content; } }
        public byte[] bytes { get { return data; } }

        public override string ToString() { return content; }
    }

    public class ScriptableObject : Object
    {
    }
}
