// Stand-in for the rendering, GUI, audio, particle, animation and terrain parts of Unity's engine
// (UnityEngine: Camera, Screen, GUI, Renderer, Material, Light, TrailRenderer, Texture2D, AudioClip,
// AudioSource, ParticleSystem, Animation, Terrain). Nothing is drawn or heard: what a player would see
// or hear goes to Engine.log, and the GUI keeps what it drew in the frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 960 by 600 here, unlike Unity, where Screen.width and height give the current
        /// screen or window size.
        /// </summary>
        public static int width { get { return 960; } }
        public static int height { get { return 600; } }
        public static bool lockCursor;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float depth;

        public static Camera main
        {
            get { return (Camera)Engine.InScene().FirstOrDefault(c => c is Camera && ((Camera)c).enabled && c.tag == "MainCamera"); }
        }
        public static Camera mainCamera { get { return main; } }

        // The ray from the camera's position through a screen point (bottom-left origin).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            float x = (position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2 - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public class Light : Behaviour { }

    public class Shader : Object { }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// The shader argument is ignored here, unlike Unity, where the material is made with that
        /// shader.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source) { name = source.name; foreach (KeyValuePair<string, object> v in source.values) values[v.Key] = v.Value; }
        public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
        public void SetColor(string propertyName, Color color) { values[propertyName] = color; }
        public float GetFloat(string propertyName) { object v; return values.TryGetValue(propertyName, out v) ? (float)v : 0; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] Material instance;

        // Reading material gives the renderer its own copy, as the engine does.
        public Material material
        {
            get
            {
                if (instance == null) sharedMaterial = instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                return instance;
            }
            set { sharedMaterial = instance = value; }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1, endWidth = 1;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class GUISkin : Object { }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public static class GUI
    {
        public struct Element
        {
            public string kind, text;
            public Rect rect;
            public Color color;
            public bool visible { get { return color.a > 0 && !string.IsNullOrEmpty(text); } }
        }

        public static GUISkin skin;
        public static Color color = Color.white;
        internal static List<Element> drawn = new List<Element>(), lastFrame = new List<Element>();
        internal static Vector2? click;

        public static void Label(Rect position, string text) { drawn.Add(new Element { kind = "Label", text = text, rect = position, color = color }); }

        // True in the frame of a click inside the rect, whatever the colour.
        public static bool Button(Rect position, string text)
        {
            drawn.Add(new Element { kind = "Button", text = text, rect = position, color = color });
            return click.HasValue && position.Contains(click.Value);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            drawn.Add(new Element { kind = "Texture", text = image != null ? image.name : null, rect = position, color = color });
        }
    }

    public class AudioClip : Object
    {
        public int samples, frequency;
        public float length { get { return frequency > 0 ? samples / (float)frequency : 0; } }
        /// <summary>
        /// Channels and stream are ignored here, unlike Unity, where the clip is created with that
        /// many channels and can stream its data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        public float pitch = 1, minDistance = 1, maxDistance = 500;
        float level = 1;
        // Kept within 0..1, as the engine keeps it.
        public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }
        public AudioClip clip;
        public bool loop, ignoreListenerVolume;
        public AudioRolloffMode rolloffMode;
        [NonSerialized] double endTime = -1;

        /// <summary>
        /// Here a play ends after the clip's length whatever the loop and pitch settings, unlike
        /// Unity, where a looping source plays until stopped and pitch changes how long a play
        /// takes.
        /// </summary>
        public bool isPlaying { get { return Engine.realTime < endTime; } }

        public void Play()
        {
            if (clip == null) return;
            endTime = Engine.realTime + clip.length;
            Engine.Log(string.Format(CultureInfo.InvariantCulture, "Sound {0} volume {1:F2} pitch {2:F2} at {3}", clip.name, volume, pitch, transform.position));
        }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5;
        [NonSerialized] List<Particle> particles = new List<Particle>();

        public struct Particle
        {
            public Vector3 position, velocity;
            public float size, lifetime, startLifetime;
            public Color color;
        }

        public int particleCount { get { return particles.Count; } }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // New particles get no velocity, size 1 and white, unlike Unity, where Emit takes
                // start speed, size and colour from the system's settings.
                particles.Add(new Particle { position = transform.position, size = 1, color = Color.white, lifetime = startLifetime, startLifetime = startLifetime });
            }
            Engine.Log("Emit " + name + " x" + count);
        }

        public int GetParticles(Particle[] array)
        {
            int n = Math.Min(array.Length, particles.Count);
            particles.CopyTo(0, array, 0, n);
            return n;
        }

        public void SetParticles(Particle[] array, int size) { particles = array.Take(size).ToList(); }

        // Particles age, move by their velocity and go when their lifetime runs out.
        internal void Simulate(float dt)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                Particle p = particles[i];
                p.lifetime -= dt;
                p.position = p.position + p.velocity * dt;
                particles[i] = p;
            }
            particles.RemoveAll(p => p.lifetime <= 0);
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time, floatParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) { events = events.Concat(new[] { evt }).ToArray(); }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1, time;
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour
    {
        List<string> names = new List<string>();
        List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [NonSerialized] AnimationState playing;

        public void AddClip(AnimationClip clip, string newName) { names.Add(newName); clips.Add(clip); }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                int i = names.IndexOf(name);
                if (i < 0) return null;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, clip = clips[i] };
                return s;
            }
        }

        public bool IsPlaying(string name) { return playing != null && playing.name == name; }

        // Starts the clip from its beginning; the blend itself is not drawn.
        public void CrossFade(string animation, float fadeLength)
        {
            AnimationState s = this[animation];
            if (s == null) return;
            s.time = 0;
            playing = s;
        }

        // The playing clip advances, sends each event it passes to its object and holds at its end.
        internal void Advance(float dt)
        {
            if (playing == null || !enabled) return;
            AnimationState s = playing;
            float from = s.time;
            s.time = Math.Min(s.time + dt * s.speed, s.length);
            foreach (AnimationEvent e in s.clip.events)
            {
                if (e.time > from && e.time <= s.time) gameObject.SendMessage(e.functionName, e.floatParameter);
            }
        }
    }

    public class Terrain : Component
    {
        public float detailObjectDistance = 80, treeDistance = 5000, basemapDistance = 1000;
    }
}
