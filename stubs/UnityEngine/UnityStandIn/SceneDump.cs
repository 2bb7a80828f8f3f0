// Driver of the Unity stand-in (not Unity's API), written for this project to run the game under .NET:
// printing what is on screen.
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandIn
{
    /// <summary>
    /// Prints the active hierarchy, one object a line, children indented by two spaces; each Text's
    /// text in quotes and each Button's state in brackets. Inactive objects are skipped.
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
            }
            writer.WriteLine(line.ToString());
            foreach (Transform child in go.transform.children.ToArray())
                Write(writer, child.gameObject, depth + 1);
        }
    }
}
