// Stand-in for the Unity engine's modules: Input, Screen, Time, Application, Debug, Camera,
// Physics with BoxColliders, LayerMask, Renderer, Material, Texture, Sprite, AudioSource,
// AudioClip, Resources and Animator. There is no drawing or sound device: these keep their state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }

        /// <summary>
        /// An axis that was never set gives 0 in this stub, unlike Unity, which throws for an axis
        /// not defined in its input settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        /// <summary>Set by the driver; a press or release raises its flag for the next frame only.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && !held[button]) { down[button] = true; }
            if (!pressed && held[button]) { up[button] = true; }
            held[button] = pressed;
        }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) { down[i] = up[i] = false; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed sizes in this stub, unlike Unity, which reports the actual size of the
        /// game window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Time
    {
        /// <summary>
        /// This is a fixed step in this stub, unlike Unity, which measures the time of each frame.
        /// </summary>
        public static float deltaTime = 1f / 30f;
        public static float time;
    }

    public static class Application
    {
        public static string dataPath = ".";
        public static string loadedLevelName { get; internal set; }

        // Loads at the end of the frame.
        public static void LoadLevel(string name) { Runtime.sceneToLoad = name; }

        public static void Quit() { Runtime.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class LayerMask
    {
        /// <summary>Layer names by number, filled by the driver as a project's settings would be.</summary>
        public static readonly string[] layerNames = new string[32];

        public static int NameToLayer(string layerName) { return Array.IndexOf(layerNames, layerName); }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) { if (c.tag == "MainCamera") { return c; } }
                return null;
            }
        }

        float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        // Orthographic: every ray runs along the camera's forward axis.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Quaternion rot = transform.rotation;
            Vector3 origin = transform.position
                + rot * new Vector3((pos.x - Screen.width / 2f) / PixelsPerUnit, (pos.y - Screen.height / 2f) / PixelsPerUnit, 0);
            return new Ray(origin, rot * new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + local.x * PixelsPerUnit, Screen.height / 2f + local.y * PixelsPerUnit, local.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // Against the axis-aligned boxes of active BoxColliders on the layers in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>()) {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) { continue; }
                Vector3 c = box.transform.TransformPoint(box.center);
                Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) / 2f;
                // Because near starts at 0, a box that holds the ray's origin counts as a hit at
                // distance 0, unlike Unity, whose raycasts do not detect colliders the ray starts
                // inside.
                float near = 0f, far = best;
                if (Slab(ray.origin.x, ray.direction.x, c.x, Math.Abs(half.x), ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, c.y, Math.Abs(half.y), ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, c.z, Math.Abs(half.z), ref near, ref far)
                    && near < best) {
                    best = near;
                    hitInfo = new RaycastHit { collider = box };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float origin, float dir, float center, float half, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-7f) { return Math.Abs(origin - center) <= half; }
            float t1 = (center - half - origin) / dir, t2 = (center + half - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        [NonSerialized] bool ownMaterial;

        // The first use gives this renderer its own copy, as Unity does.
        public Material material
        {
            get
            {
                if (!ownMaterial) {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] bool playing;

        /// <summary>
        /// This stays true until Stop, since no clip ever ends in this stub, unlike Unity, where it
        /// turns false when a non-looping clip finishes.
        /// </summary>
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
            if (Runtime.SoundStarted != null) { Runtime.SoundStarted(this); }
        }

        public void Stop() { playing = false; }
    }

    public static class Resources
    {
        // No asset files: a named placeholder of the asked type.
        public static T Load<T>(string path) where T : Object, new()
        {
            // This never gives null, unlike Unity, which returns null when no asset exists at the
            // path.
            return new T { name = path.Substring(path.LastIndexOf('/') + 1) };
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();
        public AnimationEvent[] events { get { return clipEvents.ToArray(); } }
        public void AddEvent(AnimationEvent evt) { clipEvents.Add(evt); }
    }

    public class Animator : Behaviour
    {
        /// <summary>The clips of its controller; a clip plays when the bool of its name turns true.</summary>
        public AnimationClip[] clips = new AnimationClip[0];
        [NonSerialized] Dictionary<string, bool> bools;

        public bool GetBool(string name)
        {
            bool v;
            return bools != null && bools.TryGetValue(name, out v) && v;
        }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            if (bools == null) { bools = new Dictionary<string, bool>(); }
            bools[name] = value;
            if (!value || was) { return; }
            foreach (AnimationClip clip in clips) {
                if (clip.name != name) { continue; }
                foreach (AnimationEvent e in clip.events) {
                    Runtime.messages.Add(new Runtime.Message { target = this, method = e.functionName, broadcast = true, at = Time.time + e.time });
                }
            }
        }
    }
}
