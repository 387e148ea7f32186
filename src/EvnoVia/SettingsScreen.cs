/*
 * Settings screen with a back button and a progress reset that is guarded by a yes/no popup.
 */
using UnityEngine;

namespace EvnoVia
{
	public class SettingsScreen : MonoBehaviour 
	{
		[SerializeField]
		public SplashScreen _SplashScreen;

		[SerializeField]
		public GameObject _ConfirmationScreen;

		private const string _PlayerDataPath = "/player.dat";

		public void Back()
		{
			this.gameObject.SetActive( false );
			_SplashScreen.gameObject.SetActive( true );
			Messenger.Invoke( "OnUiButtonClicked" );
		}

		public void DeleteProgress()
		{
			Singleton<YesNoPopup>.Instance.Show( 
				"Delete Progress", 
				"Are you sure you want to delete your progress?", 
				ConfirmCallback 
			);
		}

		/// <summary>
		/// On yes, clears all PlayerPrefs, which also resets showIntro to its default. It then
		/// deletes the player data file under the persistent data path if the file exists, and
		/// reloads the session data.
		/// </summary>
		private void ConfirmCallback( bool result )
		{
			if( result )
			{
				_ConfirmationScreen.SetActive( true );
				PlayerPrefs.DeleteAll();

				string fullPath = Application.persistentDataPath + _PlayerDataPath;

				if( System.IO.File.Exists( fullPath ) )
				{
					System.IO.File.Delete( fullPath );
				}

				Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Load();
			}
		}
	}
}
