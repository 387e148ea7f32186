// Stand-in for Unity's Canvas and CanvasGroup (UnityEngine namespace), written from the scripts' calls,
// plus the screen rectangle of a RectTransform that the UI raycast and drags use. Nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;

        // A root canvas lies over the screen with its centre at the screen's centre, as Unity lays it out.
        void OnEnable()
        {
            if (isRootCanvas && transform is RectTransform rt)
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }

        public bool isRootCanvas => transform.parent == null || UIGeometry.CanvasOf(transform.parent) == null;
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var c = this; c != null; c = c.transform.parent != null ? UIGeometry.CanvasOf(c.transform.parent) : null) root = c;
                return root;
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    internal static class UIGeometry
    {
        /// <summary>The nearest enabled Canvas from t up its parents.</summary>
        public static Canvas CanvasOf(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && c.enabled) return c;
            }
            return null;
        }

        /// <summary>The screen rectangle of the RectTransform's world corners (pixels: the canvases
        /// lie over the screen).</summary>
        public static Rect ScreenRect(RectTransform rt)
        {
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var p in corners)
            {
                x0 = Mathf.Min(x0, p.x); y0 = Mathf.Min(y0, p.y); x1 = Mathf.Max(x1, p.x); y1 = Mathf.Max(y1, p.y);
            }
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        public static float ScaleFactor(Transform t)
        {
            var c = CanvasOf(t);
            return c != null && c.rootCanvas.scaleFactor > 0f ? c.rootCanvas.scaleFactor : 1f;
        }
    }
}
