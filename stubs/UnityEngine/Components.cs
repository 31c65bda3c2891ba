// Stand-in for the Unity engine: built-in components and assets that keep their values but render or simulate nothing;
// physics answers overlap queries from where the colliders stand.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();
        float m_Fov = 60f;
        internal Camera() { lock (s_Cameras) { s_Cameras.RemoveAll(c => c.m_Destroyed); s_Cameras.Add(this); } }

        public float fieldOfView { get { return m_Fov; } set { m_Fov = value; } }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        static List<Camera> Enabled()
        {
            lock (s_Cameras) return s_Cameras.FindAll(c => !c.m_Destroyed && c.m_Live);
        }

        public static Camera main { get { return Enabled().Find(c => c.CompareTag("MainCamera")); } }
        public static Camera[] allCameras { get { return Enabled().ToArray(); } }

        // Half the view's height at the depth: an orthographic camera's is its size at every depth
        float HalfHeight(float z) { return orthographic ? orthographicSize : (float)Math.Tan(m_Fov * 0.5f * Mathf.Deg2Rad) * z; }
        /// <summary>
        /// Taken from the fixed screen size, not from the camera's own rect or aspect.
        /// </summary>
        static float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            Vector3 l = Quaternion.Rotate(Quaternion.Inverse(t.rotation), position - t.position);
            float h = HalfHeight(Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z), w = h * Aspect;
            return new Vector3(0.5f + l.x / (2f * w), 0.5f + l.y / (2f * h), l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var t = transform;
            float h = HalfHeight(position.z), w = h * Aspect;
            var l = new Vector3((position.x - 0.5f) * 2f * w, (position.y - 0.5f) * 2f * h, position.z);
            return t.position + Quaternion.Rotate(t.rotation, l);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        /// <summary>
        /// A perspective ray starts at the camera's position, not on the near plane as in Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
            var p = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, p - transform.position);
        }
    }

    public class Texture : Object
    {
        int m_Width, m_Height;
        internal Texture() { }
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;
        internal Texture2D() : this(2, 2) { }

        public Texture2D(int width, int height)
        {
            base.width = Math.Max(1, width);
            base.height = Math.Max(1, height);
            m_Pixels = new Color[base.width * base.height];
        }

        /// <summary>
        /// Out-of-range coordinates always clamp to the edge here; Unity clamps or repeats by the
        /// texture's wrap mode.
        /// </summary>
        int Index(int x, int y) { return Math.Max(0, Math.Min(height - 1, y)) * width + Math.Max(0, Math.Min(width - 1, x)); }
        public Color GetPixel(int x, int y) { return m_Pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[Index(x, y)] = color; }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }

        public void Apply() { }
    }

    public sealed class Sprite : Object { internal Sprite() { } }
    public sealed class AudioClip : Object { internal AudioClip() { } }

    public class Material : Object
    {
        internal readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        internal readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        internal Material() { }

        public Color color { get { Color c; return m_Colors.TryGetValue("_Color", out c) ? c : Color.white; } set { m_Colors["_Color"] = value; } }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);
        public void SetColor(string name, Color color) { m_Colors[name] = color; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
    }

    public class Renderer : Component
    {
        Material[] m_Materials;
        internal Renderer() { }

        // The renderer's materials, a first one made for it if it has none
        Material[] Materials()
        {
            if (m_Materials == null || m_Materials.Length == 0) m_Materials = new[] { new Material { name = name } };
            return m_Materials;
        }

        /// <summary>
        /// Gives the first material itself, not a copy for this renderer as Unity's material does,
        /// so a change reaches every place that same Material is used.
        /// </summary>
        public Material material
        {
            get { return Materials()[0]; }
            set { Materials()[0] = value; }
        }

        public Material[] materials
        {
            get { return (Material[])Materials().Clone(); }
            set { m_Materials = value == null ? null : (Material[])value.Clone(); }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        public void SetVertexCount(int count) { }
        public void SetPosition(int index, Vector3 position) { }
    }

    public class SkinnedMeshRenderer : Renderer { }
    public sealed class ParticleSystem : Component { internal ParticleSystem() { } }

    public sealed class Mesh : Object
    {
        internal Mesh() { }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public void RecalculateNormals() { }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        internal MeshFilter() { }
        /// <summary>
        /// Unlike Unity, no copy is made: every caller gets the same Mesh.
        /// </summary>
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh { name = name }); } set { m_Mesh = value; } }
    }

    public class Motion : Object { internal Motion() { } }

    public sealed class AnimationClip : Motion
    {
        internal AnimationClip() { }
        /// <summary>
        /// Every clip reports one second.
        /// </summary>
        public float length { get { return 1f; } }
    }

    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] m_Clips = new AnimationClip[0];
        internal RuntimeAnimatorController() { }
        public AnimationClip[] animationClips { get { return (AnimationClip[])m_Clips.Clone(); } }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get { return 0; } }
        public bool IsTag(string tag) { return false; }
    }

    public class Animator : Behaviour
    {
        float m_Speed = 1f;
        internal Animator() { }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }
        public void SetBool(int id, bool value) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(int id, float value) { }
        public void SetInteger(int id, int value) { }
        public void SetTrigger(int id) { }
        public void SetTrigger(string name) { }
        public void ResetTrigger(int id) { }

        /// <summary>
        /// Sends OnAnimatorMove to each live MonoBehaviour on the object every update, whatever the
        /// controller, while deltaPosition stays zero.
        /// </summary>
        internal override void EngineUpdate()
        {
            foreach (var c in m_GameObject.m_Components.ToArray())
                if (c is MonoBehaviour && c.m_Live && !c.m_Destroyed) Messages.Send(c, Msg.OnAnimatorMove);
        }
    }

    public sealed class Animation : Behaviour
    {
        internal Animation() { }
        public AnimationClip clip { get; set; }
        public bool Play(string animation) { return true; }
        public void Stop() { }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_Volume = 1f;
        internal AudioSource() { }
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp(value, 0f, 1f); } }
        /// <summary>
        /// Stays true after Play until Stop or disabling; nothing plays, so unlike Unity it never
        /// turns false when a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get { return m_Playing && m_Live; } }
        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        internal Collider() { }
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>
        /// How far along the ray it enters the collider, or -1 where it misses or starts inside; a collider is a sphere
        /// of half a unit about its object unless it has a shape of its own
        /// </summary>
        internal virtual float Enter(Ray ray) { return EnterSphere(ray, 0.5f); }

        internal float EnterSphere(Ray ray, float radius)
        {
            Vector3 s = transform.lossyScale, o = ray.origin - transform.position, d = ray.direction;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            float b = o.x * d.x + o.y * d.y + o.z * d.z, c = o.sqrMagnitude - r * r, disc = b * b - c;
            float t = c <= 0f || disc < 0f ? -1f : -b - (float)Math.Sqrt(disc);
            return t >= 0f ? t : -1f;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Size = Vector3.one;
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override float Enter(Ray ray)
        {
            // The ray in the box's own space, where the box stands about the origin with its size; t stays a world distance
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, half = { m_Size.x / 2f, m_Size.y / 2f, m_Size.z / 2f };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-9f)
                {
                    if (Math.Abs(origin[i]) > half[i]) return -1f;
                    continue;
                }
                float t1 = (-half[i] - origin[i]) / direction[i], t2 = (half[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0f ? near : -1f;
        }
    }

    public class SphereCollider : Collider
    {
        float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override float Enter(Ray ray) { return EnterSphere(ray, m_Radius); }
    }

    /// <summary>
    /// Hit-tests as the base half-unit sphere scaled by the largest axis; no capsule shape is
    /// modelled.
    /// </summary>
    public class CapsuleCollider : Collider { }

    public class Collision
    {
        internal Collision() { }
        /// <summary>
        /// Always null: no collisions happen in this stub.
        /// </summary>
        public GameObject gameObject { get { return null; } }
    }

    public class Rigidbody : Component
    {
        internal Rigidbody() { }
        public RigidbodyConstraints constraints { get; set; }
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// No force is applied; nothing simulates bodies here.
        /// </summary>
        public void AddRelativeForce(Vector3 force, ForceMode mode) { }
    }

    public class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }

        /// <summary>
        /// The enabled colliders of the scene on the mask's layers whose objects stand within the radius
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var hits = new List<Collider>();
            foreach (var c in Colliders())
            {
                var go = c.m_GameObject;
                // Only the object's position is tested against the radius, not the collider's
                // extent as in Unity, so a large collider whose position lies outside is missed.
                if ((layerMask & (1 << go.layer)) != 0 && (go.transform.position - position).sqrMagnitude <= radius * radius) hits.Add(c);
            }
            return hits.ToArray();
        }

        // The enabled colliders of the scene's active objects (an object's first collider)
        static IEnumerable<Collider> Colliders()
        {
            foreach (var go in Engine.Objects())
            {
                var c = go.GetComponent<Collider>();
                if (c != null && c.enabled && go.InScene && go.activeInHierarchy) yield return c;
            }
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            var hits = OverlapSphere(position, radius, layerMask);
            int n = Math.Min(hits.Length, results.Length);
            Array.Copy(hits, results, n);
            return n;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            var hits = RaycastAll(ray, maxDistance);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        /// <summary>
        /// The enabled colliders of the scene that the ray enters within the distance, nearest first
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
            {
                float t = c.Enter(ray);
                if (t >= 0f && t <= maxDistance) hits.Add(new RaycastHit { m_Collider = c, distance = t });
            }
            // Unity leaves RaycastAll's order undefined; here hits come nearest first, which
            // Raycast relies on to report the closest.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // Always succeeds at the given point; Unity looks for the nearest navmesh point within
            // maxDistance and returns false when there is none.
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination, m_Velocity;
        bool m_HasPath;
        float m_Remaining;
        internal NavMeshAgent() { }

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public float baseOffset { get; set; }
        public int avoidancePriority { get; set; } = 50;
        public Vector3 destination { get { return m_HasPath ? m_Destination : transform.position; } set { SetDestination(value); } }
        public bool hasPath { get { return m_HasPath; } }
        public float remainingDistance { get { return m_Remaining; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_HasPath) return Vector3.zero;
                Vector3 d = m_Destination - transform.position;
                return Arrived(d.magnitude) ? Vector3.zero : d.normalized * speed;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            m_Remaining = Vector3.Distance(transform.position, target);
            return true;
        }

        bool Arrived(float distance) { return distance <= Math.Max(stoppingDistance, 1e-3f); }

        public void ResetPath() { m_HasPath = false; m_Remaining = 0f; m_Velocity = Vector3.zero; }

        /// <summary>
        /// Moves straight at the destination each update, ignoring the navmesh, obstacles and other
        /// agents: at speed 3.5 and 0.02 s a frame that is 0.07 units; remainingDistance is the
        /// straight-line gap, not a path length.
        /// </summary>
        internal override void EngineUpdate()
        {
            if (!m_HasPath) { m_Velocity = Vector3.zero; return; }
            var t = transform;
            Vector3 d = m_Destination - t.position;
            float dist = d.magnitude;
            if (Arrived(dist)) { m_Velocity = Vector3.zero; m_Remaining = dist; return; }
            float step = speed * Time.deltaTime;
            t.position = Vector3.MoveTowards(t.position, m_Destination, step);
            // Full speed in the pre-move direction is reported even on a last step shorter than
            // speed times deltaTime.
            m_Velocity = Time.deltaTime > 0f ? d / dist * speed : Vector3.zero;
            var flat = new Vector3(d.x, 0f, d.z);
            if (flat.sqrMagnitude > 1e-6f) t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
            m_Remaining = Vector3.Distance(t.position, m_Destination);
        }
    }
}
