// Stand-in for the Unity engine's built-in components and assets: cameras, renderers, meshes,
// materials, textures, sprites, animation, audio, particles, canvases.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;
        /// <summary>
        /// Returns any Camera found in the scene, whereas Unity's Camera.main gives the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        // A perspective projection onto a Screen.width x Screen.height screen.
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float f = Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(Screen.width * 0.5f + local.x * f / z, Screen.height * 0.5f + local.y * f / z, local.z);
        }
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public Material material { get => _material ??= new Material((Shader)null); set => _material = value; }
        public Material[] materials { get => _materials ?? new[] { material }; set => _materials = value; }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                // The box keeps the mesh's local size, scaled by lossyScale, and ignores rotation,
                // whereas Unity's world bounds grow to enclose a rotated mesh; without a mesh it
                // uses a unit box.
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
            }
        }
        Material _material;
        Material[] _materials;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    [Flags] public enum HideFlags { None = 0, DontSave = 52 }

    public class Shader : Object
    {
        public bool isSupported => true;
        /// <summary>
        /// Gives a new shader for any name, unlike Unity, which returns null when no shader of that
        /// name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;
        public HideFlags hideFlags;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var p in source._props) _props[p.Key] = p.Value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) => _props[name] = value;
        public void SetColor(string name, Color value) => _props[name] = value;
        public Color GetColor(string name) => _props.TryGetValue(name, out var v) ? (Color)v : Color.white;
        internal override Object CloneAsset() => new Material(this) { name = name };
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        public Vector2 texelSize => new Vector2(1f / width, 1f / height);
        /// <summary>
        /// The depth argument is ignored, whereas Unity keeps it as the texture's depth buffer
        /// bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect;
    }

    // Animation: a clip has a length and events; Animator.SetTrigger plays the clip of that name
    // and calls each event's function on the object's scripts when its time comes, as Unity does.
    public struct AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        public float averageDuration => length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();
        public float speed = 1f;

        /// <summary>
        /// Plays the clip whose name equals the trigger and fires that clip's events on timers,
        /// whereas Unity's SetTrigger only sets a parameter that the controller's state machine may
        /// use for a transition.
        /// </summary>
        public void SetTrigger(string name)
        {
            AnimationClip clip = runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == name);
            if (clip == null) return;
            foreach (var e in clip.events)
            {
                string function = e.functionName;
                Engine.After(e.time / Math.Max(speed, 0.01f), () =>
                {
                    if (this == null || !isActiveAndEnabled) return;
                    foreach (var b in GetComponents<Behaviour>()) Engine.Send(b, function);
                });
            }
        }
        public void Play(string stateName) => SetTrigger(stateName);
    }

    public class AnimationCurve
    {
        // Straight segments between keys (time, value); no keys gives the identity.
        readonly List<Vector2> _keys = new List<Vector2>();
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var c = new AnimationCurve();
            c._keys.Add(new Vector2(timeStart, valueStart));
            c._keys.Add(new Vector2(timeEnd, valueEnd));
            return c;
        }
        public float Evaluate(float time)
        {
            if (_keys.Count == 0) return time;
            if (time <= _keys[0].x) return _keys[0].y;
            for (int i = 1; i < _keys.Count; i++)
                if (time <= _keys[i].x)
                {
                    Vector2 a = _keys[i - 1], b = _keys[i];
                    return b.x - a.x < 1e-9f ? b.y : Mathf.Lerp(a.y, b.y, (time - a.x) / (b.x - a.x));
                }
            return _keys[_keys.Count - 1].y;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays, and isPlaying stays true until Stop or Pause even after a non-looping
        /// clip's length has passed, unlike Unity; PlayOneShot below does nothing.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip c) { }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem Owner;
            public float duration { get => Owner._duration; set => Owner._duration = value; }
            public bool loop { get => Owner._loop; set => Owner._loop = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem Owner;
            public bool enabled { get => Owner._emit; set => Owner._emit = value; }
        }
        float _duration = 1f;
        bool _loop;
        bool _emit = true;
        public float emissionRate = 10f;
        public float startDelay;
        public float startLifetime = 5f;
        public float duration => _duration;
        public MainModule main => new MainModule { Owner = this };
        public EmissionModule emission => new EmissionModule { Owner = this };
        public bool isPlaying { get; private set; }
        /// <summary>
        /// This only sets a flag: no particles are emitted, and isPlaying stays true after a
        /// non-looping system's duration ends, unlike Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public static class RectTransformUtility
    {
        // UI here is in screen space: a UI object's world position is its screen position.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
            => cam != null && !(cam.GetComponentInParent<Canvas>() != null) ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // Always succeeds and keeps the screen x and y with the rect's z, ignoring cam and the
            // rect's rotation, whereas Unity casts a ray from the camera onto the rectangle's
            // plane and returns false when the ray does not hit it.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
            => rect.WorldRect.Contains(screenPoint);
    }
}
