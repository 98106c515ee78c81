// Stand-in for the Unity engine: audio, particles, lights, cameras and renderers as plain state.
// Nothing is heard or drawn; AudioSource.played lists every clip started, for the host to show.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Stand-in only: a named clip with no samples.</summary>
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Names of the clips started, in order.</summary>
        public static readonly List<string> played = new List<string>();
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        public float spatialBlend;
        public float minDistance = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            if (clip != null) played.Add(clip.name);
        }
        public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) played.Add(oneShot.name); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (clip != null) played.Add(clip.name); }
    }

    public class ParticleSystem : Component
    {
        internal MinMaxCurve emissionRate;
        public void Play() { }
        public void Stop() { }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value; } }
        }

        public struct MinMaxCurve
        {
            public float constantMax;
        }
    }

    public class ParticleEmitter : Component { }

    public class Light : Behaviour { public float intensity = 1f; }

    public class Camera : Behaviour { }

    public class Material : Object { }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[1];
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
    }

    public class MeshRenderer : Renderer { }
}
