using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityStandIn;

namespace Host
{
    /// <summary>
    /// Boots the game, then plays typed commands, one a line, letting the game run a short while
    /// after each: tap PATH, drag PATH TO_PATH, wait SECONDS, pause, resume, back, show [PATH], quit
    /// (a PATH with spaces in double quotes).
    /// The game runs at the wall clock's pace, so that web answers come in while it waits.
    /// The first argument names the module bundle.
    /// </summary>
    public static class Program
    {
        const float SettleSeconds = 0.5f;

        public static void Main(string[] args)
        {
            Boot.Start(args.Length > 0 ? args[0] : null);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // A path with spaces is written in double quotes.
                string[] words = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    PlayerLoop.Quit();
                    return;
                }
                Play(words);
                Run(SettleSeconds);
            }
        }

        static void Play(string[] words)
        {
            switch (words[0] + "/" + words.Length)
            {
                case "tap/2":
                    Pointer.Tap(Find(words[1]));
                    break;
                case "drag/3":
                    Pointer.Drag(Find(words[1]), Find(words[2]));
                    break;
                case "wait/2":
                    float seconds;
                    if (float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    {
                        Run(seconds);
                    }
                    break;
                case "pause/1":
                    PlayerLoop.SetApplicationPaused(true);
                    break;
                case "resume/1":
                    PlayerLoop.SetApplicationPaused(false);
                    break;
                case "back/1":
                    Keyboard.Press(KeyCode.Escape);
                    break;
                case "show/1":
                    SceneDump.Write(Console.Out);
                    break;
                case "show/2":
                    SceneDump.Write(Console.Out, Find(words[1]));
                    break;
                default:
                    Console.WriteLine("commands: tap PATH | drag PATH TO_PATH | wait SECONDS | pause | resume | back | show [PATH] | quit");
                    break;
            }
        }

        /// <summary>
        /// Plays that many seconds of frames, each no sooner than its time on the wall clock.
        /// </summary>
        static void Run(float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            PlayerLoop.Run(seconds, frame =>
            {
                int ahead = (int)(frame * PlayerLoop.FrameSeconds * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            });
        }

        static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                Console.WriteLine("no object " + path);
            }
            return go;
        }
    }
}
