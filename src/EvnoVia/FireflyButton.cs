/*
 * A button that starts the conversation tied to its firefly type and drives the matching Firefly
 * object. Awake records the label text and wires up the click. Each time the button is enabled, it
 * subscribes to conversation end and becomes interactable with its real label only if that
 * conversation can be displayed; otherwise it shows "?". A click starts the conversation and
 * recalls the firefly. When a conversation ends and it was the last one started, the firefly flies
 * away.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
	[RequireComponent(typeof(Button))]
	public class FireflyButton : MonoBehaviour
	{
		#region inspector properties

		[SerializeField]
		public FireflyType _Type;

		[SerializeField]
		public Text _Text;

		#endregion inspector properties

		#region public methods

		public void Click()
		{
			Singleton<StoryManager>.Instance.StartConversation( ConversationName );

			Firefly.Recall();
		}

		#endregion public methods

		#region internal methods

		void Awake()
		{
			m_OriginalText = _Text.text;
			GetComponent<Button>().onClick.AddListener( Click );
		}

		void OnEnable()
		{
			Singleton<StoryManager>.Instance.OnConversationEnd += OnConversationEnd;

			var isActive = Singleton<StoryManager>.Instance.IsConversationDisplayed( ConversationName );
			GetComponent<Button>().interactable = isActive;
			_Text.text = isActive ? m_OriginalText : "?";
		}

		void OnDisable()
		{
			// Skips unsubscribing when the StoryManager instance is null or already destroyed.
			if( Singleton<StoryManager>.Instance )
			{
				Singleton<StoryManager>.Instance.OnConversationEnd -= OnConversationEnd;
			}

			// Only a button that was enabled as interactable deactivates its firefly.
			if( GetComponent<Button>().interactable )
			{
				Firefly.Deactivate();
			}
		}

		void OnConversationEnd()
		{
			if( Singleton<StoryManager>.Instance.LastConversationStarted == ConversationName )
			{
				Firefly.FlyAway();
			}
		}

		#endregion internal methods

		#region internal properties

		string m_OriginalText;

		/// <summary>
		/// For example, a _Type named Blue gives "Firefly_Blue".
		/// </summary>
		string ConversationName { get { return "Firefly_" + _Type; } }

		/// <summary>
		/// Single throws unless exactly one firefly has this type.
		/// </summary>
		Firefly Firefly { get { return Firefly.AllFireflies.Single( F => F.Type == _Type ); } }

		#endregion internal properties
	}
}
