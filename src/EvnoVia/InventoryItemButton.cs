/*
 * An inventory item button that slides out of the backpack and back along a fixed direction using
 * iTween. The Button component's enabled flag serves as the "out" state. Show only runs while the
 * button is disabled and enables it on arrival. Hide only runs while it is enabled and disables it
 * at once. Both completions broadcast OnInventoryItemBtnAnimEnd, which InventoryButton counts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(RectTransform))]
	public class InventoryItemButton : MonoBehaviour
	{
		#region inspector properties

		[SerializeField]
		public float 	 		_launchAngle = 0.0F;

		[SerializeField]
		public float 	 		_showDelay = 0.0F;

		[SerializeField]
		public float 	 		_hideDelay = 0.0F;

		[SerializeField]
		public ItemType			_requiredItem;

		[SerializeField]
		public float 			_time = 0.50F;

		[SerializeField]
		public float 			_launchDistance = 100.0F;

		#endregion inspector properties

		#region public properties

		public ItemType RequiredItem
		{
			get
			{
				return _requiredItem;
			}
		}

		public bool IsInBackpack
		{
			get
			{
				// Checked live against the story inventory each time it is read.
				return Singleton<StoryManager>.Instance.Inventory.Contains( RequiredItem );
			}
		}

		#endregion public properties

		#region public methods

		public void Show()
		{
			// A button that is already out neither moves nor reports.
			if( GetComponent<Button>().enabled ) return;

			iTween.MoveBy
			(
				gameObject,
				iTween.Hash
				(
					"delay", _showDelay,
					"amount", new Vector3( m_launchVec.x, m_launchVec.y, 0.0F ),
					"time", _time,
					"easetype", iTween.EaseType.easeOutBack,
					"oncomplete", "OnShowCompleteCb",
					"oncompletetarget", gameObject
				)
			);
		}

		public void Hide()
		{
			if( !GetComponent<Button>().enabled ) return;

			// Disabled right away, so a second Hide during the slide returns early.
			GetComponent<Button>().enabled = false;

			iTween.MoveBy
			(
				gameObject,
				iTween.Hash
				(
					"delay", _hideDelay,
					"amount", new Vector3( -m_launchVec.x, -m_launchVec.y, 0.0F ),
					"time", _time,
					"easetype", iTween.EaseType.easeInBack,
					"oncomplete", "OnHideCompleteCb",
					"oncompletetarget", gameObject
				)
			);
		}

		public void Clear()
		{
			iTween.Stop( gameObject );
			// Snaps back to the world position recorded in Awake.
			transform.position = m_positionIni;
		}

		public void OnShowCompleteCb()
		{
			// A small punch on arrival; the random name is just passed along to the tween.
			iTween.PunchScale 
			(
				gameObject,
				iTween.Hash
				(
					"amount", new Vector3( 0.02F, 0.02F, 0.02F ),
					"time", 1.0F,
					"name", UnityEngine.Random.Range( 0, Int32.MaxValue ).ToString()
				)
			);

			GetComponent<Button>().enabled = true;

			Messenger.Invoke( "OnInventoryItemBtnAnimEnd" );
		}

		public void OnHideCompleteCb()
		{
			GetComponent<Button>().enabled = false;

			Messenger.Invoke( "OnInventoryItemBtnAnimEnd" );
		}

		#endregion public methods

		#region internal methods

		void Awake()
		{
			m_positionIni = transform.position;

			// The distance scales with screen height relative to 1200 pixels. For example, 100 on
			// a 600-pixel-high screen gives (50, 0).
			m_launchVec = new Vector2( _launchDistance * ( Screen.height / 1200.0F ), 0.0F );
			// Rotates around Z, so an angle of 90 turns (50, 0) into roughly (0, 50).
			m_launchVec = Quaternion.Euler( 0.0F, 0.0F, _launchAngle ) * m_launchVec;
		}

 		#endregion internal methods

		#region internal properties

		private Vector2 		m_launchVec = Vector2.zero;
		private Vector3 		m_positionIni = Vector3.zero;

		#endregion internal properties
	}
}
