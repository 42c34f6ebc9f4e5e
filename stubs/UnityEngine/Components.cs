// Stand-in for the game engine's built-in components and assets: audio, renderers, colliders,
// rigidbodies, cameras, text meshes, fonts, sprites, textures, a plain Animator and the legacy
// Animation. They hold their values; there is no rendering, sound or physics world.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip is 60 seconds long unless set, unlike Unity, where the length comes from the
        /// clip's audio data.
        /// </summary>
        public float length { get; set; } = 60f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        [NonSerialized] float playStart, offset;
        [NonSerialized] bool playing;
        public bool isPlaying => playing && (loop || clip == null || time < clip.length);
        public float time
        {
            get => playing ? offset + (Time.time - playStart) : offset;
            set { offset = value; playStart = Time.time; }
        }
        public void Play() { playing = true; playStart = Time.time; }
        public void Stop() { playing = false; offset = 0; }
    }

    public class AudioListener : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }
    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Gravity starts off here, unlike Unity, where a new Rigidbody uses gravity; nothing moves
        /// the body either way.
        /// </summary>
        public bool useGravity;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 point { get; set; }
    }

    /// <summary>There is no physics world here: rays hit nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled);

        /// <summary>The camera sees a 2 by 2 unit square around its position.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            // Rotation, projection and field of view are ignored, unlike Unity, whose result
            // depends on them; z is only the world z offset from the camera.
            var d = p - transform.position;
            return new Vector3(0.5f + d.x / 2f, 0.5f + d.y / 2f, d.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) =>
            transform.position + new Vector3((v.x - 0.5f) * 2f, (v.y - 0.5f) * 2f, v.z);
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Font : Object { }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Art is blank here: the bytes are not kept, the size stays as given.</summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are not kept; only the texture is.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank placeholder picture where the screen shot would go.</summary>
        public static void CaptureScreenshot(string filename)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The file is written at once, unlike Unity, which writes the screenshot after the
            // frame has been rendered.
            File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name = string.Empty;
        public AnimatorControllerParameterType type = AnimatorControllerParameterType.Trigger;
        public float defaultFloat;
        public bool defaultBool;
    }

    [Serializable]
    public class AnimatorState
    {
        public string name = string.Empty;
        public float length = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string layer, state;
        public float length { get; internal set; }
        public bool IsName(string n) => n == state || n == layer + "." + state;
        public int fullPathHash => Animator.StringToHash(layer + "." + state);
        public int nameHash => fullPathHash;
        public int shortNameHash => Animator.StringToHash(state);
    }

    public struct AnimatorClipInfo
    {
        public float length { get; internal set; }
    }

    /// <summary>Plain animator: parameters and states come from the bundle. The current state starts
    /// at the default state; a trigger enters the state of the same name, which returns to the
    /// default state after its length.</summary>
    public class Animator : MonoBehaviour
    {
        public string layerName = "Base Layer";
        public string defaultState = "idle";
        public AnimatorState[] states = new AnimatorState[0];
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public float speed = 1f;
        [NonSerialized] readonly Dictionary<string, object> values = new Dictionary<string, object>();
        [NonSerialized] string current;
        [NonSerialized] float timeInState;

        public int parameterCount => parameters.Length;
        string Current => current ??= defaultState;
        AnimatorState State(string n) => states.FirstOrDefault(s => s.name == n);

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        object Value(string n)
        {
            if (values.TryGetValue(n, out var v)) return v;
            var p = parameters.FirstOrDefault(x => x.name == n);
            return p == null ? null : p.type == AnimatorControllerParameterType.Bool ? p.defaultBool : (object)p.defaultFloat;
        }
        public void SetBool(string n, bool value) => values[n] = value;
        public bool GetBool(string n) => Value(n) is bool b && b;
        public void SetFloat(string n, float value) => values[n] = value;
        public void SetTrigger(string n)
        {
            // A trigger with no state of the same name does nothing, and it is never stored as a
            // parameter, unlike Unity, where a trigger stays set until a transition consumes it.
            if (State(n) != null) Play(n);
        }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            current = stateName;
            timeInState = normalizedTime * (State(stateName)?.length ?? 1f);
        }
        public void Rebind()
        {
            values.Clear();
            Play(defaultState);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float len = State(Current)?.length ?? 1f;
            return new AnimatorStateInfo { layer = layerName, state = Current, length = len };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            new[] { new AnimatorClipInfo { length = State(Current)?.length ?? 1f } };

        void Update()
        {
            timeInState += Time.deltaTime * speed;
            var s = State(Current);
            if (Current != defaultState && s != null && timeInState >= s.length) Play(defaultState);
        }
    }

    public class AnimationState
    {
        public string name = string.Empty;
        public float speed = 1f;
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        public AnimationState[] clips = new AnimationState[0];
        public AnimationState this[string n] => clips.FirstOrDefault(c => c.name == n);
    }
}
