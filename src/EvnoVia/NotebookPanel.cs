/*
 * A notebook panel that switches between the bottle list page and one bottle's content page.
 * Opening without a type shows the list. Opening with a type shows that bottle with the close
 * button instead of back. Forward, used from the list, shows content with the back button and
 * sends an analytics event. Back returns to the list. Activating a page rebuilds it, and
 * deactivating the content page destroys its generated content.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
	public class NotebookPanel : AnimatedPanel
	{
		#region inspector properties

		[SerializeField]
		public BottleListPage _ListPage;

		[SerializeField]
		public BottleContentPage _ContentPage;

		#endregion inspector properties

		#region public methods

		public void Open()
		{
			OpenInternal();

			_ListPage.gameObject.SetActive( true );
			// Deactivating the content page clears whatever it showed before.
			_ContentPage.gameObject.SetActive( false );
		}

		public void Open( MessageBottleType type )
		{
			OpenInternal();

			_ListPage.gameObject.SetActive( false );
			// Activated before Init, so the page's OnEnable resets the scroll before new content
			// is generated.
			_ContentPage.gameObject.SetActive( true );
			_ContentPage.Init( type, false );
		}
		
		public void Forward( MessageBottleType type )
		{
			Messenger.Invoke("OnUiButtonClicked");

			_ListPage.gameObject.SetActive( false );
			_ContentPage.gameObject.SetActive( true );
			_ContentPage.Init( type, true );
			
			// The event records which bottle type was opened.
			var analyticsEvent = new Dictionary<string, object>{{"Bottle Type", type}};
			UnityEngine.Analytics.Analytics.CustomEvent("Notebook", analyticsEvent);
		}

		public void Back()
		{
			Messenger.Invoke("OnUiButtonClicked");

			_ListPage.gameObject.SetActive( true );
			_ContentPage.gameObject.SetActive( false );
		}

		public void Close()
		{
			Messenger.Invoke("OnUiButtonClicked");

			Hide( true );
		}

		#endregion public methods

		#region internal methods

		void OpenInternal()
		{
			Messenger.Invoke("OnUiPanelDisplayed");

			// The panel object is activated before Show, in case it was inactive.
			gameObject.SetActive( true );
			Show();
		}

		#endregion internal methods
	}
}
