// Stand-in for the Unity engine (drawing): Camera (perspective projection only), Screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        [SerializeField] float m_Aspect = -1f;

        // The first enabled camera, active in the hierarchy, tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; set => m_Aspect = value; }
        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Viewport: (0,0) bottom left to (1,1) top right; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float th = TanHalf;
            return new Vector3(0.5f + 0.5f * c.x / (c.z * th * aspect), 0.5f + 0.5f * c.y / (c.z * th), c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float th = TanHalf;
            Vector3 c = new Vector3((v.x * 2f - 1f) * th * aspect * v.z, (v.y * 2f - 1f) * th * v.z, v.z);
            return transform.position + transform.rotation * c;
        }
        // The ray starts on the near plane and runs through the point.
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    // The host sets the size with EngineHost.ScreenSize.
    public static class Screen
    {
        internal static int s_Width = 1280, s_Height = 720;
        public static int width => s_Width;
        public static int height => s_Height;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
