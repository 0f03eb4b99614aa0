// Stand-in for Unity's UnityEngine.Camera: its settings, Camera.main, and WorldToViewportPoint for
// perspective and orthographic cameras (viewport 0..1 across the camera's rect, z = depth along forward).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_Aspect = -1f; // set by `aspect`; below 0 it follows the screen or target texture

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }

        // The enabled camera on an active scene object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineInternal.SceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // Width over height of the part of the screen (or target texture) that the camera's rect covers.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                RenderTexture t = targetTexture;
                float w = t != null ? t.width : Screen.width, h = t != null ? t.height : Screen.height;
                Rect r = rect;
                w *= Mathf.Clamp01(r.x + r.width) - Mathf.Clamp01(r.x);
                h *= Mathf.Clamp01(r.y + r.height) - Mathf.Clamp01(r.y);
                return h > 0f && w > 0f ? w / h : 1f;
            }
            set { m_Aspect = value; }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 p = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfH = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            return new Vector3(0.5f + 0.5f * p.x / halfW, 0.5f + 0.5f * p.y / halfH, p.z);
        }

        internal bool InView(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && v.z >= nearClipPlane && v.z <= farClipPlane;
        }
    }
}
