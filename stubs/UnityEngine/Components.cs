// Stand-in for the Unity engine (UnityEngine), written for this game: renderers, camera, animator,
// audio, particles and 2D physics as plain data. Nothing is drawn or heard and no collision is
// detected: the host reports contacts. A non-kinematic body falls under gravity each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        Material own;

        public Material sharedMaterial { get => m_Material; set => m_Material = value; }

        /// <summary>The renderer's own copy of its material, made on first use; it then is the
        /// shared material too.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null && own != m_Material) m_Material = own = new Material(m_Material);
                return m_Material;
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public sealed class TextMesh : Component
    {
        public Color color = Color.white;
    }

    /// <summary>Orthographic, looking along +z.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public static Camera main => EngineHost.cameras.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float halfH = orthographicSize, halfW = halfH * Screen.width / Screen.height;
            var local = new Vector3((v.x - 0.5f) * 2 * halfW, (v.y - 0.5f) * 2 * halfH, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// isPlaying stays true until Stop is called, whereas in Unity a non-looping system stops
        /// playing by itself once its particles are done.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool isInitialized => isActiveAndEnabled;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>The parameters set to true, for the host's display.</summary>
        public IEnumerable<string> TrueBools => bools.Where(b => b.Value).Select(b => b.Key);
    }

    /// <summary>Keeps what it plays: the clip it plays and every clip played, one-shots included.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute, loop;
        public readonly List<AudioClip> played = new List<AudioClip>();
        bool paused;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop or Pause, whereas in Unity it turns false when a
        /// non-looping clip reaches its end.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            paused = false;
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) => played.Add(oneShot);
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
    }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(size.x * s.x, size.y * s.y, 0));
            }
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        public float gravityScale = 1f;

        /// <summary>With a mass of 1.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);

        internal void Step(float dt)
        {
            // Physics runs once per frame with the frame's delta rather than on Unity's fixed
            // timestep, and a kinematic body here does not move at all, while Unity still moves a
            // kinematic Rigidbody2D by its velocity.
            if (isKinematic || !gameObject.activeInHierarchy) return;
            velocity += Physics2D.gravity * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public struct ContactPoint2D
    {
        public ContactPoint2D(Vector2 point) { this.point = point; }
        public Vector2 point { get; }
    }

    /// <summary>A contact the host reports: the other collider and the contact points.</summary>
    public sealed class Collision2D
    {
        public Collision2D(Collider2D collider, params ContactPoint2D[] contacts)
        {
            this.collider = collider;
            this.contacts = contacts;
        }

        public Collider2D collider { get; }
        public ContactPoint2D[] contacts { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>With zero direction and distance: the enabled collider whose bounds hold the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // Direction and distance are ignored whatever their values, unlike Unity, which casts
            // along the ray.
            var hit = EngineHost.behaviours.OfType<Collider2D>().FirstOrDefault(c =>
            {
                if (!c.isActiveAndEnabled) return false;
                var b = c.bounds;
                return origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y;
            });
            return new RaycastHit2D { collider = hit };
        }
    }
}
