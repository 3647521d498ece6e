// A plain stand-in for the Unity engine: camera, screen, input, immediate GUI, and the components
// that only keep their state (no rendering, no sound).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class GUISkin : Object { }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>An orthographic camera: screen pixels from the bottom left, viewport 0..1.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;
        public static Camera main
        {
            get { return Engine.SceneComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera"); }
        }
        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / (2 * HalfWidth) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * HalfWidth, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Input that the host sets: axes, touches, mouse.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] buttons = new bool[3];
        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0; }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        /// <summary>For the host (not Unity API).</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>For the host (not Unity API).</summary>
        public static void SetMouseButton(int button, bool pressed) { buttons[button] = pressed; }
        internal static void Clear() { axes.Clear(); Array.Clear(buttons, 0, 3); touches = new Touch[0]; mousePosition = Vector3.zero; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public FontStyle fontStyle;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Immediate GUI that records what it drew this frame (GUI coordinates: top left origin).</summary>
    public static class GUI
    {
        static Vector2? _click, _clickThisFrame;
        public static GUISkin skin;
        /// <summary>For the host (not Unity API): what Box and Label drew in the last OnGUI pass.</summary>
        public static readonly List<(string kind, Rect rect, string content)> Drawn = new List<(string, Rect, string)>();
        /// <summary>For the host (not Unity API): a click at this GUI point, seen by the next OnGUI pass.</summary>
        public static void Click(Vector2 point) { _click = point; }
        internal static void Begin() { Drawn.Clear(); _clickThisFrame = _click; _click = null; }
        internal static void End() { _clickThisFrame = null; }
        public static void Box(Rect position, Texture image) { Drawn.Add(("Box", position, image ? image.name : "")); }
        public static void Label(Rect position, string text, GUIStyle style) { Drawn.Add(("Label", position, text)); }
        public static bool Button(Rect position, Texture image)
        {
            Drawn.Add(("Button", position, image ? image.name : ""));
            return _clickThisFrame.HasValue && position.Contains(_clickThisFrame.Value);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem _current;
        public static EventSystem current { get { return _current ? _current : (_current = Object.FindObjectOfType<EventSystem>()); } }
        /// <summary>No UI objects exist here: nothing is under a pointer.</summary>
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Stand-in marker: the scripts import this namespace and use none of its types.</summary>
    public class Graphic : Behaviour { }
}

namespace UnityEngine.Events
{
    /// <summary>Stand-in marker: the scripts import this namespace and use none of its types.</summary>
    public delegate void UnityAction();
}
