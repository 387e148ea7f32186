/*
 * Shows a marker while the player is inside this trigger. An internal marker is an existing
 * object: it is hidden at Awake, grows from zero to its starting scale over one second on entry,
 * and shrinks over a quarter second on exit. An external marker is a prefab instanced as a child
 * on each entry, grown to its own scale, and shrunk and destroyed after one second on exit. The
 * NONE type does nothing.
 */
using UnityEngine;

namespace EvnoVia
{
	/// <summary>
	/// Component that shows an interactive element 
	/// while the player is inside its trigger. 
	/// </summary>
	public class InteractionTrigger : MonoBehaviour  {
		public enum interactive_element_type {
			INTERACTIVE_ELEMENT_INTERNAL,
			INTERACTIVE_ELEMENT_EXTERNAL,
			INTERACTIVE_ELEMENT_NONE
		}
	
		[SerializeField] protected GameObject                 _interactiveElement;
        [SerializeField] protected interactive_element_type   _interactiveElementType = interactive_element_type.INTERACTIVE_ELEMENT_NONE;

        protected GameObject        m_interactiveElement;
		protected Vector3			m_scaleIni = Vector3.zero;

		protected void Awake() {
			if (_interactiveElementType == interactive_element_type.INTERACTIVE_ELEMENT_INTERNAL) {
				m_interactiveElement = _interactiveElement;
				// The scale is saved before the marker is hidden, because each entry starts the
				// marker at zero and grows it back to this scale.
				m_scaleIni = _interactiveElement.transform.localScale;
				m_interactiveElement.SetActive (false);
			}
		}

		protected void OnEnable() {
			if (m_interactiveElement != null) {
				// Re-enabling the trigger puts any held marker at zero scale, so the marker only
				// appears by growing.
				m_interactiveElement.transform.localScale = Vector3.zero;
			}
		}
		
		protected virtual void OnTriggerEnter(Collider coll) {
			if (coll.gameObject.layer == LayerMask.NameToLayer ("Player")) {
                if (_interactiveElementType == interactive_element_type.INTERACTIVE_ELEMENT_EXTERNAL) {
                    m_interactiveElement = Instantiate (_interactiveElement);
                    // Passing false keeps the prefab's local transform, so the scale read next is
                    // the prefab's own.
                    m_interactiveElement.transform.SetParent (transform, false);
                    Vector3 scale = m_interactiveElement.transform.localScale;
                    m_interactiveElement.transform.localScale = Vector3.zero;
                    iTween.ScaleTo (m_interactiveElement, scale, 1.0f);
                } else if (_interactiveElementType == interactive_element_type.INTERACTIVE_ELEMENT_INTERNAL) {
					m_interactiveElement.SetActive(true);
					m_interactiveElement.transform.localScale = Vector3.zero;
					iTween.ScaleTo(m_interactiveElement, m_scaleIni, 1.0f);
				}
			}
		}

		protected void OnTriggerExit(Collider coll) {
			if (coll.gameObject.layer == LayerMask.NameToLayer ("Player")) {
                if (_interactiveElementType == interactive_element_type.INTERACTIVE_ELEMENT_EXTERNAL) {
                    iTween.ScaleTo (m_interactiveElement, Vector3.zero, 1.0f);
                    Destroy (m_interactiveElement, 1.0f);
                    // The reference is cleared now while the object finishes its one-second
                    // shrink, so a quick re-entry spawns a fresh marker.
                    m_interactiveElement = null;
				} else if (_interactiveElementType == interactive_element_type.INTERACTIVE_ELEMENT_INTERNAL) {
					iTween.ScaleTo (m_interactiveElement, iTween.Hash("time", 0.25f, "scale", Vector3.zero, "easetype", iTween.EaseType.linear, "oncomplete", "OnInteractiveElementDisappearedCb", "oncompletetarget", gameObject));
				}
			}
		}

		protected void OnInteractiveElementDisappearedCb() {
			m_interactiveElement.SetActive (false);
		}
	}
}
