/*
 * Scripts the guide's first meeting. Play locks the player and hides the HUD, and the guide
 * greets. After the greeting's animator state exits, the guide walks to _walkToPlayerWP. Once that
 * walk's state exits, the Introduction conversation starts and the HUD returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
public class OracleIntroAnimation : MonoBehaviour, IStateMachineListener
{

	#region Public members.

	[Header("External References")]
	[SerializeField] public Transform _walkToPlayerWP;

	[Header("Parameters")]
	[SerializeField] public float _oracleWalkSpeed = 0.7f;

	public void Play()
	{
		StartCoroutine(PlayCo());
	}

	public void OnStateExit()
	{
		m_isStateExit = true;
	}

	#endregion

	#region Internal MonoBehaviour.

	bool m_isStateExit = false;

	void Start()
	{
		// Registering as a listener on the guide is what routes OnStateExit here from the animator
		// state behaviours.
		Singleton<CharacterLookup>.Instance.Guide.AddStateMachineListener(this);
	}

	void OnDestroy()
	{
		Singleton<CharacterLookup>.Instance.Guide.RemoveStateMachineListener(this);
	}

	#endregion

	#region Internal

	private IEnumerator PlayCo()
	{
		Singleton<CharacterLookup>.Instance.Player.SetControlsEnabled(false);
		Singleton<GameHud>.Instance.HideHud();	
		Singleton<CharacterLookup>.Instance.Guide.Greet();

		yield return new WaitForSeconds(0.75f);
		Singleton<CharacterLookup>.Instance.Player.LookAt(Singleton<CharacterLookup>.Instance.Guide.transform.position);

		while (!m_isStateExit)
		{
			yield return null;
		}
		// The flag is cleared after each wait so the greeting's exit is not taken as the end of
		// the walk.
		m_isStateExit = false;
		Singleton<CharacterLookup>.Instance.Guide.FollowWayPoints(forward: _oracleWalkSpeed, new Transform[] { _walkToPlayerWP });

		while (!m_isStateExit)
		{
			yield return null;
		}
		m_isStateExit = false;
		Singleton<StoryManager>.Instance.StartConversation("Introduction");
		Singleton<GameHud>.Instance.ShowHud();
	}

	#endregion

} // class EvnoVia.OracleIntroAnimation
} // namespace EvnoVia
