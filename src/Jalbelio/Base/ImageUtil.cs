using UnityEngine;

namespace Jalbelio.Base
{
    public static class ImageUtil
    {
        /// <summary>
        /// The sprite of an image of the game's data (the banner catalogue ships with the game, so its
        /// image paths are resource paths).
        /// </summary>
        public static Sprite LoadSpriteFromFile(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// An image bundled as a resource of bytes, at that size; blank when the game has no such image.
        /// </summary>
        public static Texture2D LoadTextureFromBytes(string path, int width, int height)
        {
            Texture2D texture = new Texture2D(width, height);
            TextAsset image = Resources.Load<TextAsset>(path);
            if (image != null)
            {
                texture.LoadImage(image.bytes);
            }
            return texture;
        }

        public static Sprite LoadSpriteFromBytes(string path, int width, int height)
        {
            return Sprite.Create(LoadTextureFromBytes(path, width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }
    }
}
