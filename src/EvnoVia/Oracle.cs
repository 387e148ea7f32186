/*
 * The guide character, which extends NPC with waypoint walking, a greeting trigger and listeners
 * for animator state exits. FollowWayPoints runs a coroutine that turns toward each waypoint in
 * turn, then waits until a trigger tagged OracleWP is entered before moving on. When the
 * Introduction conversation first ends, it records the intro as done, walks the home track and
 * sets $arrivedAtHut on arrival; the Cheats flags grant stories, crystals, fireflies, tools and
 * map pins at that moment. Start places the guide at home or at the intro spot from the saved
 * intro state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
public class Oracle : NPC
{

	#region Public members.

	[Header("External References")]
	[SerializeField] public OracleWaypointManager _oracleWaypointManager = null;

	public void AddStateMachineListener(IStateMachineListener stateMachineListener)
	{
		// A listener is kept at most once, so repeated registration does not cause repeated
		// OnStateExit calls.
		if (!m_stateMachineListenerList.Contains(stateMachineListener))
		{
			m_stateMachineListenerList.Add(stateMachineListener);
		}
	}
	public void RemoveStateMachineListener(IStateMachineListener stateMachineListener)
	{
		m_stateMachineListenerList.Remove(stateMachineListener);
	}
	public void Greet()
	{
		Animator.SetTrigger("greeting");
	}
	public void FollowWayPoints(float forward, Transform[] wayPoints, Action completionCallback = null)
	{
		StartCoroutine(FollowWayPointsCo(forward, wayPoints, completionCallback));
	}
	public void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "OracleWP")
		{
			// Set only here and cleared by the walking coroutine once it has used the arrival.
			m_isAtWP = true;
		}
	}
	public void OnAnimatorStateExitCb()
	{
		foreach (IStateMachineListener stateMachineListener in m_stateMachineListenerList)
		{
			stateMachineListener.OnStateExit();
		}
	}

	#endregion

	#region Internal Monobehaviour

	[Header("Parameters")]
	[SerializeField] float _movingTurnSpeed = 2f;
	[SerializeField] float _stationaryTurnSpeed = 1f;
	[SerializeField] float _targetAngleErrorMargin = 0.1f;

	static Action cb;

	bool m_isAtWP;

	protected override void OnConversationEnd()
	{
		base.OnConversationEnd();
		// The isIntroComplete check makes this branch run once per save, however often
		// Introduction is replayed.
		if (!StoryManager.DAO.isIntroComplete && Singleton<StoryManager>.Instance.LastConversationStarted == "Introduction")
		{
			StoryManager.DAO.isIntroComplete = true;
			FollowWayPoints(0.75f,  _oracleWaypointManager.FromLandingZoneToHomeTrack,
			()	=> {
				StoryManager.DAO.variables["$arrivedAtHut"] = "1";
			});

			if (Cheats.ForceAllStories)
			{
				foreach (var kvp in Singleton<ApplicationManager>.Instance.StoryDAO.Stories)
				{
					StoryManager.DAO.unlockedStories.Add(kvp.Key);
				}
			}

			if (Cheats.ForceAllCrystals)
			{
				for (int i = 0; i < 6; ++i)
				{
					Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Pool.CollectedRocks.Add(i);
					Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Pool.PlacedCrystals.Add(i);
				}
				Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Pool.ForceAllPlayed = true;
			}
			if (Cheats.ForceAllFireflies)
			{
				foreach (var firefly in Firefly.AllFireflies)
				{
					firefly.ForceCatch();
				}

				Singleton<StoryManager>.Instance.Inventory.Add(GenericUtils.ParseEnum<ItemType>("Candle", true));
			}

			if (Cheats.ForceTools)
			{
				Singleton<StoryManager>.Instance.Inventory.Add(GenericUtils.ParseEnum<ItemType>("Net", true));
				Singleton<StoryManager>.Instance.Inventory.Add(GenericUtils.ParseEnum<ItemType>("Candle", true));
				Singleton<StoryManager>.Instance.Inventory.Add(GenericUtils.ParseEnum<ItemType>("Hammer", true));
				Singleton<StoryManager>.Instance.Inventory.Add(GenericUtils.ParseEnum<ItemType>("FishingRod", true));
			}

			if (Cheats.ForceMapPins)
			{
				Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Map.discoveredPins.Add("Cave");
				Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Map.discoveredPins.Add("Guide's Hut");
				Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Map.discoveredPins.Add("Rockpool");
			}
		}
	}
	protected void Start()
	{
		// This Start hides NPC.Start, so the base call is what keeps the conversation
		// subscriptions.
		base.Start();
		if (StoryManager.DAO.isIntroComplete)
		{
			StoryManager.DAO.variables["$arrivedAtHut"] = "1";
			transform.position = _oracleWaypointManager.HomeWP.position;
			transform.rotation = _oracleWaypointManager.HomeWP.rotation;
		}
		else
		{
			transform.position = _oracleWaypointManager.IntroWP.position;
			transform.rotation = _oracleWaypointManager.IntroWP.rotation;
		}
	}

	private IEnumerator FollowWayPointsCo(float forward, Transform[] wayPoints, Action completionCallback)
	{
		IsWalking = true;
		int currentWpIndex = 0;	
		while (currentWpIndex < wayPoints.Length)
		{
			var currentWP = wayPoints[currentWpIndex];
			var toVec3 = currentWP.transform.position - transform.position;

			var toVec2 = new Vector2(toVec3.x, toVec3.z);
			toVec2.Normalize();
			// Vector2.Angle is unsigned (0 to 180); the sign comes from the rotation direction,
			// with counter-clockwise made negative because a positive Rotate about y turns
			// clockwise seen from above.
			float angle = Vector2.Angle(toVec2, new Vector2(transform.forward.x, transform.forward.z));
			if (AlgebraUtils.FindRotDir(new Vector2(transform.forward.x, transform.forward.z), toVec2) == AlgebraUtils.rot_dir_type.ROT_DIR_CCW)
			{
				angle = -angle;
			}
			while (Mathf.Abs(angle) > _targetAngleErrorMargin && !m_isAtWP)
			{
				// Lerp with t of 1 returns its second value, so this is always _movingTurnSpeed.
				float turnSpeed = Mathf.Lerp(_stationaryTurnSpeed, _movingTurnSpeed, 1f);
				// The step is proportional to the remaining angle, so turning eases out: 90
				// degrees at speed 2 and 0.02 s per frame turns 3.6 degrees, leaving 86.4.
				float angleAux = angle * turnSpeed * Time.deltaTime;
				if (Mathf.Abs(angleAux) > Mathf.Abs(angle))
				{
					angleAux = angle;
				}

				transform.Rotate(0, angleAux, 0);
				if (angle > 0)
				{
					angle -= angleAux;
					if (angle < 0)
					{
						angle = 0;
					}
				}
				else if (angle < 0)
				{
					angle -= angleAux;
					if (angle > 0)
					{
						angle = 0;
					}
				}
				yield return null;
			}

			// Position is not changed here; the coroutine only waits until the trigger sets
			// m_isAtWP.
			while (!m_isAtWP)
			{
				yield return null;
			}

			m_isAtWP = false;
			currentWpIndex++;
		}
		IsWalking = false;
		// An empty waypoint array skips the loop, so IsWalking flips back and the callback runs at
		// once.
		if (completionCallback != null)
		{
			completionCallback();
		}
	}

	List<IStateMachineListener> m_stateMachineListenerList = new List<IStateMachineListener>();

	#endregion

} // class EvnoVia.Oracle
} // namespace EvnoVia
