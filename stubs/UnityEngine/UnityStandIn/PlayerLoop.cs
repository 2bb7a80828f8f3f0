// Driver of the Unity stand-in (not Unity's API), written for this project to run the game under .NET:
// the host and the tests advance the simulated frames with it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityStandIn
{
    /// <summary>
    /// Runs the engine's frames on a simulated clock. One Tick is: pending Starts, Update, due
    /// coroutines and Invokes, DOTween, LateUpdate, end-of-frame coroutines, pending Destroys.
    /// </summary>
    public static class PlayerLoop
    {
        public const float FrameSeconds = 1f / 30f;

        /// <summary>
        /// Where Resources.Load reads prefab files, text files and ProjectSettings.json.
        /// </summary>
        internal static readonly string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static readonly List<string> openedUrls = new List<string>();

        /// <summary>
        /// Every URL given to Application.OpenURL, in order.
        /// </summary>
        public static IReadOnlyList<string> OpenedUrls
        {
            get { return openedUrls; }
        }

        /// <summary>
        /// Runs one frame of the given length.
        /// </summary>
        public static void Tick(float seconds)
        {
            if (Engine.phase != FramePhase.Idle)
                throw new InvalidOperationException("PlayerLoop.Tick cannot be called from inside a frame.");
            try
            {
                Time.Advance(seconds);
                Input.BeginFrame();
                Engine.phase = FramePhase.Start;
                Engine.RunStarts();
                Engine.phase = FramePhase.Update;
                Engine.RunUpdates("Update");
                Engine.phase = FramePhase.Coroutines;
                Coroutines.Resume(false);
                Invokes.Run();
                Engine.phase = FramePhase.Tweens;
                DG.Tweening.TweenManager.Update(Time.deltaTime);
                Engine.phase = FramePhase.LateUpdate;
                Engine.RunUpdates("LateUpdate");
                Engine.phase = FramePhase.EndOfFrame;
                Coroutines.Resume(true);
                Engine.phase = FramePhase.Destroy;
                Engine.ProcessDestroys();
            }
            finally
            {
                Input.EndFrame();
                Engine.phase = FramePhase.Idle;
            }
        }

        /// <summary>
        /// Ticks frames of 1/30 s until at least that much simulated time has passed; afterFrame, if
        /// given, gets each frame's number (from 1) after its Tick.
        /// </summary>
        public static void Run(float seconds, Action<int> afterFrame = null)
        {
            int frames = (int)Math.Ceiling(seconds / FrameSeconds - 1e-4);
            for (int i = 1; i <= frames; i++)
            {
                Tick(FrameSeconds);
                afterFrame?.Invoke(i);
            }
        }

        /// <summary>
        /// The operating system pauses or resumes the app: OnApplicationFocus and OnApplicationPause on
        /// every component of an active object.
        /// </summary>
        public static void SetApplicationPaused(bool paused)
        {
            if (paused)
            {
                Engine.SendToActive("OnApplicationFocus", false);
                Engine.SendToActive("OnApplicationPause", true);
            }
            else
            {
                Engine.SendToActive("OnApplicationPause", false);
                Engine.SendToActive("OnApplicationFocus", true);
            }
        }

        /// <summary>
        /// The player quits: OnApplicationQuit on every component of an active object.
        /// </summary>
        public static void Quit()
        {
            Engine.SendToActive("OnApplicationQuit", null);
        }

        /// <summary>
        /// An empty scene for the next test: every object gone (without lifecycle calls), time 0,
        /// no coroutines, Invokes or tweens, PlayerPrefs emptied and their file deleted, no pressed
        /// keys, no opened URLs, prefab cache cleared.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
            Coroutines.Clear();
            Invokes.Clear();
            DG.Tweening.TweenManager.Clear();
            Time.Reset();
            PlayerPrefs.ResetAll();
            Input.Reset();
            openedUrls.Clear();
            PrefabLoader.ClearCache();
            Resources.ClearCache();
            Debug.ForgetSettings();
        }
    }

    /// <summary>
    /// Keys the host presses (Escape is the Android back button).
    /// </summary>
    public static class Keyboard
    {
        /// <summary>
        /// The key goes down and up within the next frame: Input.GetKeyUp is true during that Tick
        /// only.
        /// </summary>
        public static void Press(KeyCode key)
        {
            Input.Press(key);
        }
    }
}
