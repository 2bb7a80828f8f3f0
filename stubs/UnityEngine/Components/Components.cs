// Stand-in for Unity's built-in components (Animator, ParticleSystem, AudioSource, AudioListener, Canvas,
// CanvasGroup, GUIText, MeshFilter), written for this project to run the game under .NET.
// They keep their state; audio is only logged.

namespace UnityEngine
{
    /// <summary>
    /// Keeps the last state played; there are no clips.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public string lastPlayedState { get; private set; }

        public void Play(string stateName) { lastPlayedState = stateName; }
        public void SetTrigger(string name) { }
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

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { }
        public void Stop() { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; } = 1f;
    }

    /// <summary>
    /// Logs what it would play ("[audio] ..."); nothing is heard.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("[audio] " + (clip == null ? "(no clip)" : clip.name));
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
