// Stand-in for the Unity engine (not rebuilt): no renderer, physics or sound. Animator.Play holds a
// state for 1 s of game time, ParticleSystem plays for 1 s; the rest only keep what is set on them.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string state = string.Empty;
        float until;

        public void Play(string stateName)
        {
            state = stateName;
            until = Time.time + 1;
        }

        /// <summary>
        /// The value is ignored. Unity stores the parameter so that the controller's transitions
        /// can read it.
        /// </summary>
        public void SetBool(string name, bool value) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(Time.time < until ? state : string.Empty);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state == name; }
    }

    public class ParticleSystem : Component
    {
        float until = -1;
        public void Play() { until = Time.time + 1; }
        public bool isPlaying { get { return Time.time < until; } }
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
        public void Play() { }
        public void Pause() { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Material : Object
    {
        public Material(Material source) { color = source.color; mainTextureOffset = source.mainTextureOffset; name = source.name; }
        internal Material() { }
        public Color color { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public void SetFloat(string name, float value) { }
        public void SetVector(string name, Vector4 value) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; }
        public Color[] colors { get; set; }
        public int[] triangles { get; set; }
        /// <summary>
        /// Only the vertices are reset, and uv, colors and triangles keep their old arrays; Unity's
        /// Mesh.Clear drops the triangles and the other vertex data too.
        /// </summary>
        public void Clear() { vertices = new Vector3[0]; }
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        /// <summary>
        /// The stored array itself is returned. Unity's Renderer.materials hands back instantiated
        /// copies that belong to this renderer.
        /// </summary>
        public Material[] materials { get { return m_Materials; } set { m_Materials = value; } }
        public Material[] sharedMaterials { get { return m_Materials; } set { m_Materials = value; } }
        public Material material { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Sprite : Object { }

    public enum TextureFormat { RGB24 = 3 }

    // Nothing is ever drawn, so every pixel read back is black.
    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public Color GetPixel(int x, int y) { return new Color(0, 0, 0); }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }

    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull, onPreRender;
        public float fieldOfView { get; set; } = 60;
        public DepthTextureMode depthTextureMode { get; set; }
        public void ResetWorldToCameraMatrix() { }
        public void ResetProjectionMatrix() { }
    }

    public class Rigidbody : Component
    {
        public void AddForce(float x, float y, float z) { }
        public void AddTorque(Vector3 torque) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
