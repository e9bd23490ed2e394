// Stand-in for Unity's sound, animation, particle and renderer components (the engine is not here):
// nothing is heard or drawn; each keeps the state the game reads back (isPlaying, materials,
// sortingOrder). Also Handheld and Gizmos.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;

        private bool playing;
        private float startTime;
        private float oneShotEnd = float.NegativeInfinity;

        // True while the clip would still be sounding (always while looping), or a one-shot is.
        public bool isPlaying
        {
            get
            {
                float now = Time.time;
                if (now < oneShotEnd)
                {
                    return true;
                }
                if (!playing || clip == null)
                {
                    return false;
                }
                return loop || now - startTime < clip.length;
            }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        // Stops the clip and any one-shots.
        public void Stop()
        {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
            }
        }
    }

    // Plays a clip for clipLength seconds (the same length for every clip name).
    public class Animation : Behaviour
    {
        public float clipLength = 1f;

        private bool playing;
        private float startTime;

        public bool isPlaying => playing && Time.time - startTime < clipLength;

        public bool Play()
        {
            playing = true;
            startTime = Time.time;
            return true;
        }

        public bool Play(string animation)
        {
            return Play();
        }

        public void Stop()
        {
            playing = false;
        }
    }

    // Nothing is drawn here, and nothing reads a system's state back.
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;

        // The shared materials; a renderer given none gets one blank material on first use.
        [SerializeField]
        private Material[] m_Materials;
        private bool instanced;

        private Material[] Shared
        {
            get
            {
                if (m_Materials == null || m_Materials.Length == 0)
                {
                    m_Materials = new[] { new Material(name) };
                }
                return m_Materials;
            }
        }

        // As Unity: reading material(s) gives this renderer its own copies first.
        public Material material
        {
            get => materials[0];
        }

        public Material[] materials
        {
            get
            {
                Material[] shared = Shared;
                if (!instanced)
                {
                    // A new array: a copied prefab may still share the old one.
                    var own = new Material[shared.Length];
                    for (int i = 0; i < shared.Length; i++)
                    {
                        own[i] = shared[i] == null ? null : new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    }
                    m_Materials = own;
                    instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("[device] vibrates");
        }
    }

    // Nothing is drawn here.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawRay(Ray r)
        {
        }
    }
}
