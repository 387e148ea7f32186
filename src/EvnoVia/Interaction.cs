/*
 * Base for scene objects the player walks into. When the Player layer enters while the object is
 * Valid, it locks the player's controls and calls Activate, which punches the billboard, reports
 * objectives and sends the button-click message. It re-arms only after the player leaves, and
 * Update shows the billboard and particles only while Valid.
 */
using UnityEngine;

namespace EvnoVia
{
	/// <summary>
	/// Abstract component that defines an element 
	/// in the scene that can be interacted with. 
	/// </summary>
	public abstract class Interaction : MonoBehaviour  {
		private ParticleSystem    _Vfx;
		private GameObject        _Billboard;
		private bool              m_isAllowCollisionTrigger = true;

		public virtual bool Valid {
			get { return PlayerMovementController.movementMode != PlayerMovementController.MovementMode.Locked; }
		}

		public void SetInteractionEnabled(bool enabled) {
			// A parent must exist. If that parent holds an InteractionTrigger, the whole trigger
			// object is toggled; otherwise only this object is.
			InteractionTrigger trigger = transform.parent.GetComponent<InteractionTrigger>();
			if (trigger){
				trigger.gameObject.SetActive(enabled);
			}else {
				gameObject.SetActive(enabled);
			}
		}
		
		public virtual void Activate() {
			PlayBumpAnim();
			if (Singleton<MissionManager>.Instance)
				Singleton<MissionManager>.Instance.CompleteObjectives( this );

			Messenger.Invoke( "OnUiButtonClicked" );
		}
		
		protected void Awake() {
			_Vfx = GetComponentInChildren<ParticleSystem>();
			// A child named SelectionBillboard must exist, because Update and PlayBumpAnim use it
			// every time they run.
			_Billboard = transform.Find("SelectionBillboard").gameObject;
		}
		
		protected void OnTriggerEnter(Collider coll) {
			if( m_isAllowCollisionTrigger && coll.gameObject.layer == LayerMask.NameToLayer("Player") && Valid) {
				Singleton<CharacterLookup>.Instance.Player.SetControlsEnabled(false);
				m_isAllowCollisionTrigger = false;
				Activate();
			}
		}
		
		protected void OnTriggerExit(Collider coll) {
			if( !m_isAllowCollisionTrigger && coll.gameObject.layer == LayerMask.NameToLayer("Player")) {
				m_isAllowCollisionTrigger = true;
			}
		}
		
		protected void Update() {
			if (_Vfx) {
				var emission = _Vfx.emission;
				emission.enabled = Valid;
			}
			_Billboard.SetActive(Valid);
		}
		
		protected void PlayBumpAnim() {
			iTween.PunchScale(_Billboard,new Vector3(0.5f,0.5f,0.5f),0.5f);
		}
	}
}
