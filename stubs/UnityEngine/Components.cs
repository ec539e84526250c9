// A stand-in for the Unity engine's renderers, sound, camera, events and UI, written from the game's callers: not the engine.
// Nothing is drawn or sounded: each keeps the values it is given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Vector2 size;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TrailRenderer : Renderer
    {
        public bool emitting;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        /// <summary>
        /// Play only sets isPlaying and nothing clears it, unlike Unity, where a non-looping system
        /// stops when its duration ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool mute;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true after Play, unlike Unity, where it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
