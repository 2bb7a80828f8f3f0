// Stand-in for Unity's built-in components (Animator, ParticleSystem, AudioSource, AudioListener, Canvas,
// CanvasGroup, Camera, GUIText, MeshFilter, Renderer), written for this project to run the game under .NET.
// They keep their state; audio is only logged.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the last state played and the triggers set; there are no clips.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;
        public string lastPlayedState { get; private set; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { lastPlayedState = stateName; }
        public void SetTrigger(string name) { if (name != null) triggers.Add(name); }
        public void Update(float deltaTime) { }
    }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get { return system != null && system.emissionEnabled; }
                set { if (system != null) system.emissionEnabled = value; }
            }
        }

        internal bool emissionEnabled = true;

        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; isPaused = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>
    /// Logs what it would play ("[audio] ..."); nothing is heard.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Log(clip, volume * volumeScale);
        }

        void Log(AudioClip c, float v)
        {
            if (mute || AudioListener.pause || AudioListener.volume <= 0f)
                return;
            Debug.Log("[audio] " + (c == null ? "(no clip)" : c.name) + (v < 1f ? " volume " + v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : ""));
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class GUIElement : Behaviour
    {
    }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
