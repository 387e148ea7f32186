// Stand-in for Unity's ScrollRect and AspectRatioFitter, written from the scripts' calls and their
// subclasses (SnapScrollRect, ScreenAspectRatioFitter). The horizontal normalized position is a plain
// value that drags and the decaying velocity move; the content RectTransform is left where the scripts
// put it.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        [SerializeField] private float m_HorizontalNormalizedPosition;
        [NonSerialized] private Vector2 m_Velocity;
        [NonSerialized] private float m_FrameDelta;
        [NonSerialized] private bool m_Dragging;

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        // Setting the position stops the motion, as in the engine.
        public float horizontalNormalizedPosition { get => m_HorizontalNormalizedPosition; set { m_HorizontalNormalizedPosition = value; m_Velocity = Vector2.zero; } }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            m_Dragging = true;
            m_FrameDelta = 0f;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive()) return;
            float d = eventData.delta.x / UIGeometry.ScaleFactor(transform);
            m_FrameDelta += d;
            Shift(d);
        }

        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;

        protected override void OnDisable() { m_Dragging = false; m_Velocity = Vector2.zero; base.OnDisable(); }

        // Content follows the finger: moving it right shows what lies left; at either end the motion stops.
        private void Shift(float delta)
        {
            float range = content != null ? content.rect.width - ((RectTransform)transform).rect.width : 0f;
            if (range <= 0f) return;
            m_HorizontalNormalizedPosition = Mathf.Clamp01(m_HorizontalNormalizedPosition - delta / range);
            if (!m_Dragging && (m_HorizontalNormalizedPosition == 0f || m_HorizontalNormalizedPosition == 1f)) m_Velocity = Vector2.zero;
        }

        // While dragging, the velocity is the finger's; after, it keeps moving the content and decays to a
        // tenth each second.
        internal override void EngineUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (dt <= 0f) return;
            if (m_Dragging)
            {
                m_Velocity = new Vector2(m_FrameDelta / dt, 0f);
                m_FrameDelta = 0f;
            }
            else if (m_Velocity != Vector2.zero)
            {
                m_Velocity *= Mathf.Pow(0.1f, dt);
                if (m_Velocity.magnitude < 1f) m_Velocity = Vector2.zero;
                Shift(m_Velocity.x * dt);
            }
        }
    }

    // No aspect mode is set here, so the ratio is kept and the rect left as it is.
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
        protected virtual void Update() { }
    }
}
