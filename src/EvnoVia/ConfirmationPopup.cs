/*
 * Closing the popup also closes the settings screen and returns to the splash screen. Opening and
 * clicking each send a UI message.
 */
using UnityEngine;

namespace EvnoVia {
	public class ConfirmationPopup : MonoBehaviour {
		[SerializeField] public SettingsScreen _settingsScreen;
		[SerializeField] public SplashScreen _splashScreen;
		public void OnCloseButton_Click()
		{
            // close it's self and go backto splash screen
            this.gameObject.SetActive(false);
			_settingsScreen.gameObject.SetActive(false);
			_splashScreen.gameObject.SetActive(true);
			Messenger.Invoke ("OnUiButtonClicked");
		}

		void OnEnable()
		{
			Messenger.Invoke ("OnUiPanelDisplayed");
		}
	}
}
