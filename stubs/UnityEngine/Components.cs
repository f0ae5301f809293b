// Stand-in for the Unity engine: particles, sound, camera, animator and renderers keep the state
// that the scripts set; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public int particleCount;
        public Color startColor = Color.white;
        internal bool m_emission_enabled = true;
        internal MinMaxCurve m_rate;

        public EmissionModule emission { get { return new EmissionModule { m_system = this }; } }

        public void Play() { isPlaying = true; }
        public void Emit(int count) { particleCount += count; }

        public struct EmissionModule
        {
            internal ParticleSystem m_system;

            public bool enabled { get { return m_system.m_emission_enabled; } set { m_system.m_emission_enabled = value; } }
            public MinMaxCurve rate { get { return m_system.m_rate; } set { m_system.m_rate = value; } }
        }

        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool ignoreListenerPause;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> m_floats;

        public void SetFloat(string name, float value) { (m_floats ?? (m_floats = new Dictionary<string, float>()))[name] = value; }
        public float GetFloat(string name) { return m_floats[name]; }
    }

    public class Renderer : Behaviour
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleRight
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 centre, Vector3 size) { }
        public static void DrawSphere(Vector3 centre, float radius) { }
    }
}
