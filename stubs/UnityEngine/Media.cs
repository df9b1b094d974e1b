// Stand-in for the Unity engine's rendering, audio and animation types: placeholders that keep their state so the game's scripts run outside Unity.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public override string ToString() { return text; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    // Sounds are written to Engine.Output as "sound: <clip> <volume>".
    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            Engine.Output.WriteLine("sound: " + clip.name + " " + (volumeScale * volume).ToString("F2", CultureInfo.InvariantCulture));
        }
    }

    public class AnimationState
    {
        public float speed = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        /// <summary>
        /// Always true here; Unity returns false when no clip has that name.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() { playing = null; }
        public bool IsPlaying(string name) { return playing == name; }

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name gets a new state here, unlike Unity, which gives null.
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
                return s;
            }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The id is ignored here, so no state machine reacts as it would in Unity.
        /// </summary>
        public void SetTrigger(int id) { }

        // FNV-1a: the same name always gives the same number.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }
    }
}
