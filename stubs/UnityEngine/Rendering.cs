// Stand-in for Unity's renderer, camera, animation and audio parts (Unity engine): plain objects that keep the values set; nothing is drawn or played.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity takes the angle from each camera's fieldOfView; here every camera uses 60 degrees,
        /// so Tan is tan 30°, about 0.577.
        /// </summary>
        const float FieldOfView = 60f;

        public int cullingMask { get; set; } = -1;

        public RenderTexture targetTexture { get; set; }

        static IEnumerable<Camera> Live()
        {
            foreach (GameObject go in World.Snapshot())
                foreach (Component c in go.m_Components)
                    if (c is Camera && ((Camera)c).enabled && go.activeInHierarchy)
                        yield return (Camera)c;
        }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Live())
                    if (c.gameObject.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        public static Camera mainCamera
        {
            get { return main; }
        }

        public static Camera[] allCameras
        {
            get { return new List<Camera>(Live()).ToArray(); }
        }

        static float Tan
        {
            get { return Mathf.Sin(FieldOfView * 0.5f * Mathf.Deg2Rad) / (float)Math.Cos(FieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        static float Aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(v.z) < 1e-5f ? 1e-5f : v.z;
            float x = v.x / (z * Tan * Aspect), y = v.y / (z * Tan);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = position.x / Screen.width * 2f - 1f, y = position.y / Screen.height * 2f - 1f;
            Vector3 v = new Vector3(x * position.z * Tan * Aspect, y * position.z * Tan, position.z);
            return transform.position + transform.rotation * v;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray starts at the camera position, not on the near clip plane as in Unity.
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public enum RenderTextureFormat
    {
        Default
    }

    public enum RenderTextureReadWrite
    {
        Default
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never null: any name, known or not, gives a new Shader, whereas Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string propertyName)
        {
            object v;
            return m_Values.TryGetValue(propertyName, out v) && v is Color ? (Color)v : Color.white;
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Values[propertyName] = color;
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Values[propertyName] = value;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            m_Values[propertyName] = vector;
        }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = { new Material() };

        public Material material
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; }
        }

        public Material sharedMaterial
        {
            // The same object as material, while Unity's material getter first makes a
            // per-renderer copy and sharedMaterial does not.
            get { return material; }
            set { material = value; }
        }

        public Material[] materials
        {
            get { return m_Materials; }
            set { m_Materials = value ?? new Material[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Mesh()
        {
        }

        public int subMeshCount { get; set; } = 1;

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // Only the submesh count changes; no geometry is merged.
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }

        public int subMeshIndex { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        public Transform[] bones { get; set; } = new Transform[0];
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential,
        ExponentialSquared
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Color ambientLight { get; set; }
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate,
        BasedOnRenderers
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public bool IsName(string name)
        {
            return m_Name == name;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();

        public float speed { get; set; } = 1f;

        public bool applyRootMotion { get; set; }

        public AnimatorCullingMode cullingMode { get; set; }

        public static int StringToHash(string name)
        {
            int h = 0;
            foreach (char c in name)
                h = unchecked(h * 31 + c);
            return h;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            m_Parameters[id] = value;
        }

        public void SetInteger(int id, int value)
        {
            m_Parameters[id] = value;
        }

        public void SetTrigger(int id)
        {
            m_Parameters[id] = true;
        }

        public float GetFloat(int id)
        {
            object v;
            return m_Parameters.TryGetValue(id, out v) && v is float ? (float)v : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            m_LayerWeights[layerIndex] = weight;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Always an empty state whose name is null, so IsName is false for any real state
            // name.
            return new AnimatorStateInfo();
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            // Nothing plays, so isPlaying stays true until Pause or Stop, instead of turning false
            // when a non-looping clip ends as in Unity.
            m_Playing = clip != null;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
