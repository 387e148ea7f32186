/*
 * Routes the player out of the menu scene. Awake keeps the screen awake and hides the on-screen
 * keyboard's input field. It then loads the intro scene at once if showIntro is 1, which is the
 * default when the key is unset, and otherwise shows the splash screen. While enabled, it listens
 * for the splash play message and loads either intro or island through LoadingScreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EvnoVia
{
	public class MenuManager : MonoBehaviour 
	{
		[SerializeField]
		public SplashScreen _splashScreen;

		public void OnSplashScreenPlayButtonClicked()
		{
			if( PlayerPrefs.GetInt( "showIntro", 1 ) == 1 )
			{
				LoadingScreen.Instance.Show( "intro", string.Empty );
			}
			else
			{
				LoadingScreen.Instance.Show( "island", string.Empty );
			}
		}

		private void Awake()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			TouchScreenKeyboard.hideInput = true;

			if( PlayerPrefs.GetInt( "showIntro", 1 ) == 1 )
			{
				SceneManager.LoadScene( "intro" );
			}
			else
			{
				_splashScreen.gameObject.SetActive( true );
			}
		}

		private void OnEnable()
		{
			Messenger.AddListener( 
				SplashScreen.ON_SPLASH_SCREEN_PLAY_BUTTON_CLICKED, 
				OnSplashScreenPlayButtonClicked 
			);
		}

		private void OnDisable()
		{
			Messenger.RemoveListener( 
				SplashScreen.ON_SPLASH_SCREEN_PLAY_BUTTON_CLICKED, 
				OnSplashScreenPlayButtonClicked 
			);
		}
	}
}
