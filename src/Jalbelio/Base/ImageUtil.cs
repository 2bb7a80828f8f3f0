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
    }
}
