/*
 * A backpack button with a four-state open/close machine that fans out its item buttons. Use only
 * acts when the backpack is fully open or fully closed. Show launches each item button whose item
 * is in the inventory and counts them, and Hide retracts all of them. Each item button broadcasts
 * OnInventoryItemBtnAnimEnd when its slide ends. Once as many of those have arrived as were
 * counted, the state settles to open or closed. If nothing was counted, the state settles
 * immediately.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
	public class InventoryButton : MonoBehaviour
	{
		#region inspector properties

		[SerializeField]
		public InventoryItemButton[] _inventoryItemButtons;

		#endregion inspector properties

		#region public properties

		public state_type State
		{
			get
			{
				return m_state;
			}
		}

		#endregion public properties

		#region public methods

		/// <summary>
		/// Calls made while opening or closing are ignored.
		/// </summary>
		public void Use()
		{
			if( m_state == state_type.STATE_CLOSED )
			{
				Show();
			}
			else if( m_state == state_type.STATE_OPEN )
			{
				Hide();
			}
		}

		/// <summary>
		/// Toggles the Image of the backpack, of each item button, and of each item button's first
		/// child, if it has one.
		/// </summary>
		public void SetVisible( bool isVisible )
		{
			GetComponent<Image>().enabled = isVisible;

			for( int i = 0; i < _inventoryItemButtons.Length; ++i )
			{
				_inventoryItemButtons[i].GetComponent<Image>().enabled = isVisible;

				if( _inventoryItemButtons[i].transform.childCount > 0 )
				{
					_inventoryItemButtons[i].transform.GetChild(0).GetComponent<Image>().enabled = isVisible;
				}
			}
		}

		#endregion public methods

		#region internal methods

		private void Awake()
		{
			Messenger.AddListener( "OnInventoryItemBtnAnimEnd", OnInventoryItemBtnAnimEndCb );
		}

		private void Show()
		{
			m_state = state_type.STATE_OPENING;

			Animate();

			// The count is reset so that only buttons launched by this Show are awaited.
			m_itemButtonInAnimationCount = 0;

			for( int i = 0; i < _inventoryItemButtons.Length; ++i )
			{
				if( _inventoryItemButtons[i].IsInBackpack )
				{
					_inventoryItemButtons[i].Show();
					m_itemButtonInAnimationCount++;
				}
			}

			// No items in the backpack: there is no callback to wait for, so the backpack counts
			// as open straight away.
			if( m_itemButtonInAnimationCount == 0 ) m_state = state_type.STATE_OPEN;

			// Backpack open trigger
			GetComponent<Animator>().SetTrigger( "Show" );

			AudioController.Play("sfx_backpack_open");
		}

		private void Hide()
		{
			m_state = state_type.STATE_CLOSING;

			Animate();

			// An item button that is not out returns early from its own Hide, so only the buttons
			// launched by the last Show animate and report back.
			for( int i = 0; i < _inventoryItemButtons.Length; ++i )
			{
				_inventoryItemButtons[i].Hide();
			}

			// Reuses the count from the last Show, so zero launched buttons means the backpack
			// closes at once.
			if( m_itemButtonInAnimationCount == 0 ) m_state = state_type.STATE_CLOSED;

			// Backpack close trigger
			GetComponent<Animator>().SetTrigger( "Hide" );

			AudioController.Play("sfx_backpack_close");
		}

		private void Animate()
		{
			// Stops a running tween and sets a fixed scale before starting the new punch.
			if( iTween.Count( gameObject ) > 0 )
			{
				iTween.Stop( gameObject );
				transform.localScale = new Vector3(1.1f, 1, 1);
			}

			iTween.PunchScale 
			(
				gameObject,
				iTween.Hash
				(
					"amount", new Vector3( 0.25F, 0.25F, 0.25F ),
					"time", 1.0F,
					"name", UnityEngine.Random.Range( 0, Int32.MaxValue ).ToString()
				)
			);
		}

		/// <summary>
		/// Counts arrivals. When the count reaches the number launched, it resets to 0 and finishes
		/// whichever transition is in progress. For example, with 3 launched, the third message
		/// sets OPENING to OPEN.
		/// </summary>
		private void OnInventoryItemBtnAnimEndCb()
		{
			m_itemButtonCount++;

			if( m_itemButtonCount == m_itemButtonInAnimationCount )
			{
				m_itemButtonCount = 0 ;

				if( m_state == state_type.STATE_CLOSING )
				{
					m_state = state_type.STATE_CLOSED;
				}
				else if( m_state == state_type.STATE_OPENING )
				{
					m_state = state_type.STATE_OPEN;
				}
			}
		}

		#endregion internal methods

		#region internal enums

		public enum state_type
		{
			STATE_OPEN,
			STATE_CLOSED,
			STATE_CLOSING,
			STATE_OPENING
		}

		#endregion internal enums

		#region internal properties

		private int					 m_itemButtonCount = 0;
		private int					 m_itemButtonInAnimationCount = 0;
		private state_type 			 m_state = state_type.STATE_CLOSED;

		#endregion internal properties
	}
}
