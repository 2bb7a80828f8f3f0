namespace CrossPromo
{
    /// <summary>
    /// An area of a banner version: bounds in percent of the image, texts (text when the target app is
    /// installed, other_text when not), font size in percent of the image height, and its links.
    /// </summary>
    public class MHBannerVersionZone
    {
        public enum Type
        {
            NORMAL,
            BUTTON,
            CLOSE_BUTTON,
            RIBBON,
            NEW_PACKAGE
        }

        public class Bounds
        {
            public float left;
            public float top;
            public float width;
            public float height;
        }

        public string name = string.Empty;
        public Type type;
        public Bounds bounds = new Bounds();
        public string text = string.Empty;
        public string other_text = string.Empty;
        public string color = string.Empty;
        public float fontSize;
        public bool clickable;
        public bool closeModal;
        public string bundle_id = string.Empty;
        public string url = string.Empty;
        public string image_normal = string.Empty;
        public string image_pressed = string.Empty;
        public bool downloaded_normal;
        public bool downloaded_pressed;
    }
}
