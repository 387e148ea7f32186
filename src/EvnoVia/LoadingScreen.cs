/*
 * Shows a loading overlay that slides in, loads a scene asynchronously, and slides out when asked
 * to. Instance creates the overlay from a Resources prefab on first use, and Awake keeps the first
 * copy across scene loads and destroys any later ones. Show freezes game time and starts a tween;
 * once the tween ends, a coroutine starts the scene load and fills the bar from its progress. Hide
 * slides the image back, then hides the canvas and restores time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace EvnoVia
{
	public class LoadingScreen : MonoBehaviour 
	{
		[SerializeField]
		public Canvas _canvas;

		[SerializeField]
		public Image _bgImage;

		[SerializeField]
		public Image _loadingBarFill;

		[SerializeField]
		public Text _loadingText;

		private static LoadingScreen m_instance = null;

		public static LoadingScreen Instance
		{ 
			get
			{
				if( m_instance == null )
				{
					m_instance = Instantiate<LoadingScreen>( Resources.Load<LoadingScreen>( "prefabs/LoadingScreen" ) );
				}

				return m_instance;
			}
		}

		/// <summary>
		/// Captured in Awake so Show can reset the image before each slide; without the reset,
		/// repeated moves would add up.
		/// </summary>
		private Vector2 m_bgImagePositionInit = Vector2.zero;
		private string m_sceneName = string.Empty;
		private AsyncOperation m_loadLevelAsyncOp = null;

		public void Show( string sceneName, string message = "" )
		{
			m_sceneName = sceneName;

			if( string.IsNullOrEmpty( message ) )
			{
				_loadingText.text = "Loading...";
			}
			else
			{
				_loadingText.text = message;
			}

			_canvas.gameObject.SetActive( true );
			_loadingBarFill.fillAmount = 0;
			// Because time is frozen, the tweens must ignore the time scale. Time stays frozen
			// until Hide finishes.
			Time.timeScale = 0f;

			// Stops any pending show or hide coroutine, so an earlier Hide cannot turn off the
			// canvas or restore time in the middle of a load.
			StopAllCoroutines();

			if( iTween.Count( _bgImage.gameObject ) > 0 ) { iTween.Stop( _bgImage.gameObject ); }

			_bgImage.rectTransform.anchoredPosition = m_bgImagePositionInit;

			iTweenPath.paths.Clear();

			// The slide distance scales with the canvas; for example, it is 130 units at a scale
			// factor of 2.
			iTween.MoveBy( _bgImage.gameObject, iTween.Hash(
				"y", 65 * _canvas.scaleFactor,
				"time", 0.5f,
				"ignoretimescale", true,
				"easetype", iTween.EaseType.easeOutBack
			));

			StartCoroutine( CheckShowCompletedCo() );
		}

		public void Hide()
		{
			if( !_canvas.gameObject.activeSelf )
			{
				return;
			}

			iTween.MoveBy( _bgImage.gameObject, iTween.Hash(
				"y", -65 * _canvas.scaleFactor,
				"time", 0.5f,
				"ignoretimescale", true,
				"easetype", iTween.EaseType.easeInBack
			));

			StartCoroutine( CheckHideCompletedCo() );
		}

		private void Awake()
		{
			m_bgImagePositionInit = _bgImage.rectTransform.anchoredPosition;

			if( m_instance == null )
			{
				m_instance = this;
				DontDestroyOnLoad( gameObject );
			}
			else
			{
				Destroy( gameObject );
			}
		}

		private System.Collections.IEnumerator CheckShowCompletedCo()
		{
			while( iTween.Count( _bgImage.gameObject ) > 0 ) { yield return null; }

			m_loadLevelAsyncOp = SceneManager.LoadSceneAsync( m_sceneName );
			m_loadLevelAsyncOp.allowSceneActivation = false;

			while( m_loadLevelAsyncOp != null )
			{
				_loadingBarFill.fillAmount = m_loadLevelAsyncOp.progress;

				// While scene activation is held, Unity's load progress stops at 0.9, so that
				// value is treated as done. Clearing the operation ends the loop.
				if( m_loadLevelAsyncOp.progress >= 0.9f )
				{
					_loadingBarFill.fillAmount = 1f;
					m_loadLevelAsyncOp.allowSceneActivation = true;
					m_loadLevelAsyncOp = null;
				}

				yield return null;
			}
		}

		private System.Collections.IEnumerator CheckHideCompletedCo()
		{
			while( iTween.Count( _bgImage.gameObject ) > 0 ) { yield return null; }

			_canvas.gameObject.SetActive( false );
			Time.timeScale = 1f;
		}
	}
}
