// A plain stand-in for the Unity engine (not the engine): meshes, renderers, particles, audio, animator, camera.
// Mostly plain storage; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object { }
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class MeshFilter : Component
    {
        /// <summary>mesh and sharedMesh are one field here.</summary>
        public Mesh sharedMesh;
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class SkinnedMeshRenderer : Component
    {
        public Mesh sharedMesh;
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
        /// <summary>Writes through to the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float simulationSpeed { set => ps.simulationSpeed = value; }
            public MinMaxCurve startSpeed { set => ps.startSpeed = value; }
            public MinMaxCurve startLifetime { set => ps.startLifetime = value; }
        }

        float simulationSpeed = 1f;
        MinMaxCurve startSpeed = 5f, startLifetime = 5f;
        [NonSerialized] List<Particle> particles = new List<Particle>();

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);
        public int particleCount => particles.Count;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }
        /// <summary>Host: adds one particle at a position.</summary>
        public void Emit(Vector3 position) => particles.Add(new Particle { position = position });
        public void ClearParticles() => particles.Clear();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>Every clip Play() started, in order.</summary>
        [NonSerialized] public List<AudioClip> Played = new List<AudioClip>();
        public void Play() => Played.Add(clip);
    }

    /// <summary>Records triggers and parameters; clip events the host registered for a trigger are sent on the next Engine.Step.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        [NonSerialized] public List<string> Triggers = new List<string>();
        Dictionary<string, List<string>> clipEvents = new Dictionary<string, List<string>>();
        [NonSerialized] internal List<(string method, int frame)> pending = new List<(string, int)>();
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>Host (art data): after SetTrigger(trigger), method is sent to this object on the next frame.</summary>
        public void AddClipEvent(string trigger, string method)
        {
            // copy on write: a clone shares its prefab's table until it registers its own events
            clipEvents = new Dictionary<string, List<string>>(clipEvents);
            clipEvents[trigger] = new List<string>(clipEvents.TryGetValue(trigger, out var l) ? l : new List<string>()) { method };
        }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            if (clipEvents.TryGetValue(name, out var l))
                foreach (var m in l) pending.Add((m, Time.frameCount));
        }
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;

        /// <summary>Sends the events queued before this frame.</summary>
        internal void SendDue()
        {
            if (pending.Count == 0) return;
            var due = pending.FindAll(p => p.frame < Time.frameCount);
            pending.RemoveAll(p => p.frame < Time.frameCount);
            foreach (var p in due) gameObject.SendMessage(p.method);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled, active Camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.components)
                    if (c is Camera cam && !cam.destroyed && cam.enabled && cam.gameObject.activeInHierarchy && cam.tag == "MainCamera") return cam;
                return null;
            }
        }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
    }
}
