// Driver of the Unity stand-in (not Unity's API), written for this project to run the game under .NET:
// printing what is on screen.
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandIn
{
    /// <summary>
    /// Prints the active hierarchy, one object a line, children indented by two spaces; each Text's
    /// text in quotes, each Button's state in brackets, each Image's sprite name and a filled
    /// Image's fill amount in parentheses. Inactive objects are skipped.
    /// </summary>
    public static class SceneDump
    {
        public static void Write(TextWriter writer)
        {
            foreach (Transform root in Engine.Roots())
                Write(writer, root.gameObject, 0);
        }

        /// <summary>
        /// The same for one object and what is under it.
        /// </summary>
        public static void Write(TextWriter writer, GameObject root)
        {
            if (root != null)
                Write(writer, root, 0);
        }

        static void Write(TextWriter writer, GameObject go, int depth)
        {
            if (go == null || !go.activeSelf)
                return;
            StringBuilder line = new StringBuilder();
            line.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Text text && text.enabled)
                    line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
                else if (c is Button button)
                    line.Append(button.interactable && button.enabled ? " [button]" : " [button, not interactable]");
                else if (c is Image image && image.enabled)
                {
                    if (image.sprite != null)
                        line.Append(" (sprite ").Append(image.sprite.name).Append(')');
                    if (image.type == Image.Type.Filled)
                        line.Append(" (fill ").Append(image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture)).Append(')');
                }
            }
            writer.WriteLine(line.ToString());
            foreach (Transform child in go.transform.children.ToArray())
                Write(writer, child.gameObject, depth + 1);
        }
    }
}
