// Stand-in for Unity's ScrollRect and AspectRatioFitter, written from the scripts' calls and their
// subclasses (SnapScrollRect, ScreenAspectRatioFitter). The normalized positions are plain values that
// drags and the decaying velocity move; the content RectTransform is left where the scripts put it.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        [SerializeField] private float m_HorizontalNormalizedPosition;
        [SerializeField] private float m_VerticalNormalizedPosition = 1f;
        [NonSerialized] private Vector2 m_Velocity, m_FrameDelta;
        [NonSerialized] private bool m_Dragging;

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        // Setting the position stops the motion, as in the engine.
        public float horizontalNormalizedPosition { get => m_HorizontalNormalizedPosition; set { m_HorizontalNormalizedPosition = value; m_Velocity = Vector2.zero; } }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            m_Dragging = true;
            m_FrameDelta = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive()) return;
            var d = eventData.delta / UIGeometry.ScaleFactor(transform);
            m_FrameDelta += d;
            Shift(d);
        }

        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;

        protected override void OnDisable() { m_Dragging = false; m_Velocity = Vector2.zero; base.OnDisable(); }

        // Content follows the finger: moving it right or up shows what lies left or below.
        private void Shift(Vector2 d)
        {
            if (horizontal) m_HorizontalNormalizedPosition = Move(m_HorizontalNormalizedPosition, d.x, 0);
            if (vertical) m_VerticalNormalizedPosition = Move(m_VerticalNormalizedPosition, d.y, 1);
        }

        private float Move(float position, float delta, int axis)
        {
            var view = viewport != null ? viewport : GetComponent<RectTransform>();
            float range = content != null && view != null ? content.rect.size[axis] - view.rect.size[axis] : 0f;
            if (range <= 0f) return position;
            float p = Mathf.Clamp01(position - delta / range);
            if (!m_Dragging && (p == 0f || p == 1f)) { if (axis == 0) m_Velocity.x = 0f; else m_Velocity.y = 0f; }
            return p;
        }

        internal override void EngineUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (dt <= 0f) return;
            if (m_Dragging)
            {
                if (inertia) m_Velocity = Vector2.Lerp(m_Velocity, m_FrameDelta / dt, dt * 10f);
                m_FrameDelta = Vector2.zero;
            }
            else if (m_Velocity != Vector2.zero)
            {
                if (!inertia) { m_Velocity = Vector2.zero; return; }
                m_Velocity *= Mathf.Pow(decelerationRate, dt);
                if (m_Velocity.magnitude < 1f) m_Velocity = Vector2.zero;
                Shift(m_Velocity * dt);
            }
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent }

        [SerializeField] private AspectMode m_AspectMode = AspectMode.None;
        [SerializeField] private float m_AspectRatio = 1f;
        [NonSerialized] private bool m_Dirty;

        public float aspectRatio { get => m_AspectRatio; set { if (m_AspectRatio == value) return; m_AspectRatio = value; SetDirty(); } }

        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected virtual void Update() { if (m_Dirty) UpdateRect(); }
        protected void SetDirty() => m_Dirty = true;

        // Resizes the rect to the ratio: sizeDelta changes by what the rect's size must change.
        private void UpdateRect()
        {
            m_Dirty = false;
            var rt = GetComponent<RectTransform>();
            if (rt == null || m_AspectRatio <= 0f || m_AspectMode == AspectMode.None) return;
            Vector2 size = rt.rect.size, target = size;
            if (m_AspectMode == AspectMode.WidthControlsHeight) target.y = size.x / m_AspectRatio;
            else if (m_AspectMode == AspectMode.HeightControlsWidth) target.x = size.y * m_AspectRatio;
            else
            {
                var parent = rt.parent != null ? rt.parent.GetComponent<RectTransform>() : null;
                if (parent == null) return;
                Vector2 p = parent.rect.size;
                bool heightLimits = p.y * m_AspectRatio < p.x;
                if (heightLimits == (m_AspectMode == AspectMode.FitInParent)) target = new Vector2(p.y * m_AspectRatio, p.y);
                else target = new Vector2(p.x, p.x / m_AspectRatio);
            }
            rt.sizeDelta += target - size;
        }
    }
}
