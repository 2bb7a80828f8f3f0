// Stand-in for Unity's UnityEngine.Debug, written for this project to run the game under .NET.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Writes each message as one line on standard output; warnings, errors and exceptions get a
    /// short prefix.
    /// </summary>
    public static class Debug
    {
        static bool? developmentBuild;

        /// <summary>
        /// "developmentBuild" of ProjectSettings.json at the resources root (false when missing).
        /// </summary>
        public static bool isDebugBuild
        {
            get
            {
                if (developmentBuild == null)
                    developmentBuild = ReadDevelopmentBuild(Path.Combine(PlayerLoop.ResourcesRoot, "ProjectSettings.json"));
                return developmentBuild.Value;
            }
        }

        static bool ReadDevelopmentBuild(string file)
        {
            try
            {
                if (!File.Exists(file))
                    return false;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    JsonElement e;
                    return doc.RootElement.ValueKind == JsonValueKind.Object
                        && doc.RootElement.TryGetProperty("developmentBuild", out e)
                        && e.ValueKind == JsonValueKind.True;
                }
            }
            catch (Exception e)
            {
                Write("WARNING: cannot read " + file + ": " + e.Message);
                return false;
            }
        }

        internal static void ForgetSettings()
        {
            developmentBuild = null;
        }

        internal static void Write(string line)
        {
            // Line breaks are turned into " | " so that each message stays on one line; Unity
            // keeps multi-line messages as they are.
            Console.Out.WriteLine(line == null ? "" : line.Replace("\r", "").Replace("\n", " | "));
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("WARNING: " + Text(message)); }
        public static void LogError(object message) { Write("ERROR: " + Text(message)); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                Write("EXCEPTION: null");
                return;
            }
            string where = "";
            StackTrace trace = new StackTrace(exception, false);
            if (trace.FrameCount > 0)
            {
                System.Reflection.MethodBase m = trace.GetFrame(0).GetMethod();
                if (m != null)
                    where = " (at " + (m.DeclaringType == null ? "" : m.DeclaringType.FullName + ".") + m.Name + ")";
            }
            // Only the exception's type, its message and the method of the top frame are printed;
            // Unity logs the whole stack trace.
            Write("EXCEPTION: " + exception.GetType().FullName + ": " + exception.Message + where);
        }
    }
}
