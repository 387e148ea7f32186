// Stand-in for Unity's UI graphics (Graphic, MaskableGraphic, Text, Image), written from the scripts'
// calls. Nothing is drawn: a graphic keeps its colour, text or sprite; CrossFadeAlpha fades color.a
// over the following frames.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [NonSerialized] private bool m_Fading, m_FadeUnscaled;
        [NonSerialized] private float m_FadeFrom, m_FadeTo, m_FadeElapsed, m_FadeDuration;

        public RectTransform rectTransform => GetComponent<RectTransform>();
        public Canvas canvas => UIGeometry.CanvasOf(transform);

        // Nothing is drawn, so a request to redraw does nothing.
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        /// <summary>Fades color.a to alpha over duration seconds (at once when 0 or inactive).</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            m_Fading = false;
            if (duration <= 0f || !gameObject.activeInHierarchy) { m_Color.a = alpha; return; }
            m_FadeFrom = m_Color.a; m_FadeTo = alpha; m_FadeElapsed = 0f; m_FadeDuration = duration;
            m_FadeUnscaled = ignoreTimeScale; m_Fading = true;
        }

        internal override void EngineUpdate()
        {
            if (!m_Fading) return;
            m_FadeElapsed += m_FadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = Mathf.Clamp01(m_FadeElapsed / m_FadeDuration);
            m_Color.a = Mathf.Lerp(m_FadeFrom, m_FadeTo, t);
            if (t >= 1f) m_Fading = false;
        }

        protected override void OnDisable() { m_Fading = false; base.OnDisable(); } // the fade stops with the object, as Unity's does
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }
}
