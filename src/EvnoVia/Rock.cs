/*
 * Runs the cracking of one rock and keeps static counts of rocks that are left and rocks in total.
 * Awake adds every rock to the total and hides any rock whose index is already in the saved
 * collected list. Crack starts a coroutine that does the work in order: conversation, camera
 * setup, hammer swing, gem rise, saving the rock index, an analytics event, an XP reward, a
 * closing conversation, then restoring the camera and HUD. The saved collected list is what
 * Pool.Game reads to place crystals.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace EvnoVia
{
	public class Rock : MonoBehaviour
	{
		[SerializeField] public int _RockIndex;
		[SerializeField] public GameObject _Rock;
		[SerializeField] public GameObject _Gem;
		[SerializeField] public GameObject _Hammer;
		[SerializeField] public Transform _PlayerPosition;
		[SerializeField] public Transform _CameraPosition;
		/// <summary>
		/// Shared by every Rock. The remaining count only includes rocks that were not collected
		/// when they woke.
		/// </summary>
		static int _RemainingRockCount, _TotalRockCount;
		[SerializeField] public float _GemUpDistance = 2f;


		public static int TotalRockCount { get { return _TotalRockCount; } }


		public int RockIndex { get { return _RockIndex; } }



		public void Crack()
		{
			StartCoroutine(CoCrack());
		}



		void Awake()
		{
			// Every rock adds to the total, even one that is hidden at once below.
			_TotalRockCount++;

			if (Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Pool.CollectedRocks.Contains(RockIndex))
				gameObject.SetActive(false);
			else
				_RemainingRockCount++;
		}



		void OnDestroy()
		{
			// Every rock leaves the total, so a reloaded scene counts its rocks afresh.
			_TotalRockCount--;

			// Only active rocks are still counted as remaining. CoCrack lowers the count before it
			// deactivates the rock, so a cracked rock is never removed twice.
			if (gameObject.activeSelf)
				_RemainingRockCount--;
		}



		IEnumerator CoCrack()
		{
			Singleton<CharacterLookup>.Instance.Player.LookAt(transform.position);

			// The "First Rock" talk takes priority, so the first crack never plays "Last Rock",
			// even when only one rock is left.
			if (!Singleton<StoryManager>.Instance.IsConversationDisplayed("First Rock"))
				Singleton<StoryManager>.Instance.StartConversation("First Rock");
			else if (IsLastRock())
				Singleton<StoryManager>.Instance.StartConversation("Last Rock");
			
			yield return new WaitForConversation();
			// The gameplay camera's transform is saved and the camera is disabled, so the cutscene
			// can move Camera.main freely. RestoreTransform near the end puts it back.
			Camera.main.GetComponent<DungeonCrawlerCamera>().SaveTransform();
			Camera.main.GetComponent<DungeonCrawlerCamera>().enabled = false;
			Singleton<GameHud>.Instance.HideHud();



			// calculate camera position used to look at gem rise
			var GemEndPosition = transform.position + new Vector3(0, _GemUpDistance, 0);
			Camera.main.transform.position = _CameraPosition.position;
			Camera.main.transform.LookAt(GemEndPosition);



			// force player into postion
			Singleton<CharacterLookup>.Instance.Player.transform.position = _PlayerPosition.position;
			Singleton<CharacterLookup>.Instance.Player.LookAt(GemEndPosition);



			// hide Hammer
			if (_Hammer)
				_Hammer.SetActive(false);



			// use hammer, crack rock
			Singleton<CharacterLookup>.Instance.Player.UseTool(ItemType.Hammer, _Rock.transform.position);
			// Effects start 1.5 s into the swing, as the hammer lands.
			yield return new WaitForSeconds(1.5f);
			VfxFactory.CreateVfx(VfxFactory.vfx_id_type.VFX_ID_SMOKE_PUFFS_ALT, GemEndPosition);
			iTween.ScaleTo(_Rock, iTween.Hash("name", UnityEngine.Random.Range(0, int.MaxValue).ToString(), "scale", Vector3.zero, "easetype", iTween.EaseType.easeInBack, "time", 0.35f));
			_Gem.SetActive(true);
			AudioController.Play("sfx_rock_break");
			// Waits for the tool animation to finish before controls are disabled and the gem
			// rises.
			while (Singleton<CharacterLookup>.Instance.Player.IsUsingTool)
				yield return null;



			Singleton<CharacterLookup>.Instance.Player.SetControlsEnabled(false);



			// gem rise
			yield return new WaitForSeconds(2f);
			// The index is saved only after the gem rise. If the rock is deactivated or destroyed
			// before this point, nothing is recorded.
			Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Pool.CollectedRocks.Add(RockIndex);
			_Gem.SetActive(false);
			VfxFactory.CreateVfx(VfxFactory.vfx_id_type.VFX_ID_EXPLOSION_SOFT_EDGE_AIR_GREEN, GemEndPosition);


			var Data = new Dictionary<string, object>
			{
				{ "Rock", RockIndex },
				{ "Collected Count", Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Pool.CollectedRocks.Count }
			};
			UnityEngine.Analytics.Analytics.CustomEvent("Cracked rock", Data);


			Singleton<XpRewardFactory>.Instance.Create(Singleton<ApplicationManager>.Instance.GameConfigDAO.Xp.Rewards.crackRock, GemEndPosition);
			// Waits for the XP reward to finish, then for any conversation it started, before
			// "Rock Cracked" begins.
			yield return new WaitForXpReward();



			// conversation
			yield return new WaitForConversation();
			Singleton<StoryManager>.Instance.StartConversation("Rock Cracked");
			yield return new WaitForConversation();
			Singleton<GameHud>.Instance.ShowHud();



			// camera
			Camera.main.GetComponent<DungeonCrawlerCamera>().RestoreTransform();
			Camera.main.GetComponent<DungeonCrawlerCamera>().enabled = true;



			// disable
			_RemainingRockCount--;
			// Deactivating the rock, not destroying it, keeps OnDestroy from lowering the count a
			// second time.
			gameObject.SetActive(false);
		}



		bool IsLastRock()
		{
			// Called before this rock is removed, so 1 means this rock is the last one. For
			// example, with 2 remaining this is false, and with 1 remaining it is true.
			return _RemainingRockCount <= 1;
		}
	}
}
