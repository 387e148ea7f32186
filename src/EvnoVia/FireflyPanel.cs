/*
 * An animated panel that gets out of the way of conversations. While it is enabled, it listens to
 * StoryManager. When a conversation starts while the panel is showing or shown, it hides. When any
 * conversation ends, it shows again.
 */
using System.Collections.Generic;

namespace EvnoVia
{
	public class FireflyPanel : AnimatedPanel
	{
		#region public methods

		public void Close()
		{
			Messenger.Invoke("OnUiButtonClicked");
			Hide( true );
		}

		#endregion public methods

		#region internal methods
		
		void OnEnable()
		{
			Singleton<StoryManager>.Instance.OnConversationStart += OnConversationStart;
			Singleton<StoryManager>.Instance.OnConversationEnd += OnConversationEnd;

			Show();

			Messenger.Invoke("OnUiPanelDisplayed");
		}
		
		void OnDisable()
		{
			if( Singleton<StoryManager>.Instance )
			{
				Singleton<StoryManager>.Instance.OnConversationStart -= OnConversationStart;
				Singleton<StoryManager>.Instance.OnConversationEnd -= OnConversationEnd;
			}
		}

		void OnConversationStart( IEnumerable<ConversationLine> conversation )
		{
			// A panel that is already hiding or hidden is left alone.
			if( AnimationState == AnimatedPanelState.Showing || AnimationState == AnimatedPanelState.Shown )
			{
				Hide( false );
			}
		}

		void OnConversationEnd()
		{
			Show();
		}

		#endregion internal methods
	}
}
