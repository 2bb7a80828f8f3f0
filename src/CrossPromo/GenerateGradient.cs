using UnityEngine;

namespace CrossPromo
{
    /// <summary>
    /// A gradient between two colours as a sprite of the given size in pixels.
    /// </summary>
    public class GenerateGradient
    {
        Color start;
        Color end;
        int size;

        public GenerateGradient(Color start, Color end, int size)
        {
            this.start = start;
            this.end = end;
            this.size = size;
        }

        /// <summary>
        /// From start on the left to end on the right.
        /// </summary>
        public Sprite GenerateHorizontalGradient()
        {
            Texture2D texture = new Texture2D(size, 1);
            for (int x = 0; x < size; x++)
            {
                texture.SetPixel(x, 0, Color.Lerp(start, end, (float)x / Mathf.Max(1, size - 1)));
            }
            texture.Apply();
            return Sprite.Create(texture, new Rect(0, 0, size, 1), new Vector2(0.5f, 0.5f));
        }
    }
}
