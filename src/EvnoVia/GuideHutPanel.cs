/*
 * Runs the guide hut visit as a coroutine. The player looks at the target and the "Support"
 * conversation plays. If the $support variable ends as "No", nothing else happens. Otherwise the
 * camera and player controls are locked, the camera glides to the target, and the content is shown
 * until Close sets the closing flag. After that the camera glides back to the transform saved when
 * it was locked, and control is restored.
 */
using UnityEngine;
using System.Collections;

namespace EvnoVia
{
	public class GuideHutPanel : MonoBehaviour
	{
		#region inspector properties

		[SerializeField]
		public GameObject _Content;

		[SerializeField]
		public Transform _CameraTarget;

		[SerializeField]
		public float _CameraAnimationLength = 5.0f;

		#endregion inspector properties

		#region public methods

		public void Open()
		{
			Messenger.Invoke("OnUiPanelDisplayed");

			StartCoroutine( CoShow() );
		}

		public void Close()
		{
			Messenger.Invoke("OnUiButtonClicked");

			// Only sets the flag; the loop in CoShow notices it on its next frame and does the
			// teardown.
			m_Closing = true;
		}

		#endregion public methods

		#region internal methods

		/// <summary>
		/// SaveTransform has to run before the controller is disabled, because the return animation
		/// and RestoreCamera read that saved pose.
		/// </summary>
		void LockCamera()
		{
			var cameraController = Camera.main.GetComponent<DungeonCrawlerCamera>();
			cameraController.SaveTransform();

			cameraController.enabled = false;
			Singleton<CharacterLookup>.Instance.Player.SetControlsEnabled( false );
			Singleton<GameHud>.Instance.HideHud();
		}
		
		void RestoreCamera()
		{
			var cameraController = Camera.main.GetComponent<DungeonCrawlerCamera>();
			cameraController.RestoreTransform();
			
			cameraController.enabled = true;
			Singleton<CharacterLookup>.Instance.Player.SetControlsEnabled( true );
			Singleton<GameHud>.Instance.ShowHud();
		}

		IEnumerator CoShow()
		{
			// Cleared here so that a Close from an earlier visit does not end this one
			// immediately.
			m_Closing = false;

			Singleton<CharacterLookup>.Instance.Player.LookAt( _CameraTarget.position );
			Singleton<StoryManager>.Instance.StartConversation("Support");
			yield return new WaitForConversation();
			
			// Returning before LockCamera means nothing was changed, so nothing needs restoring.
			if (StoryManager.DAO.variables["$support"] == "No") yield break;
			
			LockCamera();

			yield return CoAnimateCamera( _CameraTarget.position, _CameraTarget.rotation );
			
			_Content.SetActive( true );

			while( ! m_Closing ) yield return null;

			_Content.SetActive( false );

			var cameraController = Camera.main.GetComponent<DungeonCrawlerCamera>();
			// Goes back to the pose saved in LockCamera, not the camera's current pose.
			yield return CoAnimateCamera( cameraController.SavedPosition, cameraController.SavedRotation );

			RestoreCamera();
		}
		
		/// <summary>
		/// Interpolates linearly over _CameraAnimationLength seconds. With a length of 5, after 2.5
		/// seconds t is 0.5 and the camera is halfway. A length of 0 or less skips the loop and
		/// snaps straight to the target.
		/// </summary>
		IEnumerator CoAnimateCamera( Vector3 targetPosition, Quaternion targetRotation )
		{
			var fromPosition = Camera.main.transform.position;
			var fromRotation = Camera.main.transform.rotation;
			
			var timer = 0.0f;
			
			while( timer < _CameraAnimationLength )
			{
				// Camera position
				Camera.main.transform.position = Vector3.Lerp( fromPosition, targetPosition, timer / _CameraAnimationLength );
				
				// Camera rotation
				Camera.main.transform.rotation = Quaternion.Slerp( fromRotation, targetRotation, timer / _CameraAnimationLength );
				
				yield return null;
				
				// The time is added after the yield, so the first frame applies t = 0.
				timer += Time.deltaTime;
			}
			
			// Make sure that we reach the exact position
			Camera.main.transform.position = targetPosition;
			Camera.main.transform.rotation = targetRotation;
		}

		#endregion internal methods

		#region internal properties

		bool m_Closing = false;

		#endregion internal properties
	}
}
