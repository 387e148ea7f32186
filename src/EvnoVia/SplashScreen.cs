/*
 * Splash menu buttons: Play broadcasts the message that MenuManager listens for, and Settings
 * swaps this screen for the settings screen. Both buttons send the generic button-click message.
 */
using UnityEngine;

namespace EvnoVia
{
	public class SplashScreen : MonoBehaviour 
	{
		public static string ON_SPLASH_SCREEN_PLAY_BUTTON_CLICKED = "OnSplashScreenPlayButtonClicked";

		[SerializeField]
		public SettingsScreen _settingsScreen;

		public void OnPlayButton_Click()
		{
			Messenger.Invoke( ON_SPLASH_SCREEN_PLAY_BUTTON_CLICKED );
			Messenger.Invoke( "OnUiButtonClicked" );
		}

		public void OnSettingsButton_Click()
		{
			this.gameObject.SetActive( false );
			_settingsScreen.gameObject.SetActive( true );
			Messenger.Invoke( "OnUiButtonClicked" );
		}
	}
}
