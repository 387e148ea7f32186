/*
 * Plays the intro for at most _introDuration seconds, ends it early on the first touch release,
 * and then loads the "island" scene. Awake stores showIntro as 0 so that later runs skip the
 * intro. OnIntroEnd disables the component so Update stops checking for touches.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace EvnoVia
{
	public class BalloonIntroManager : MonoBehaviour
	{
		[SerializeField]
		public float _introDuration = 30f;

		private void Awake()
		{
			// Disable intro on next run. This is simpler than setting preference per go.
            PlayerPrefs.SetInt("showIntro", 0);
            
            // Save to be sure.
            PlayerPrefs.Save();
            
            Debug.Log("showIntro = " + PlayerPrefs.GetInt("showIntro"));
            
			// Invoke calls OnIntroEnd by name once the delay has passed.
			Invoke("OnIntroEnd", _introDuration);

			LoadingScreen.Instance.Hide();
		}

		private void Update()
		{
			if (TouchInput.GetStatus().State == TouchState.Ended)
			{
				OnIntroEnd();
			}
		}

		private void OnIntroEnd()
		{
			LoadingScreen.Instance.Show("island", string.Empty);

			enabled = false;
		}
	}
}
