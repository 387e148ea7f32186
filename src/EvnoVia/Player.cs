/*
 * The player character's side of tools, facing and control locking. UseTool fires an Animator
 * trigger named after the item, counts an active tool and locks movement. The ShowToolState and
 * HideToolState animator behaviours then call ShowTool and HideTool, and HideTool unlocks controls
 * once the count returns to zero. Conversations lock controls and set isTalking, and their end
 * unlocks only when no tool is active. Locking works through the shared
 * PlayerMovementController.movementMode.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EvnoVia
{
[RequireComponent(typeof(ThirdPersonUserControl))]
[RequireComponent(typeof(Animator))]
public class Player : MonoBehaviour
{

	#region Public members.

	public Transform NetTarget => _netTarget;

	/// <summary>
	/// Counts UseTool calls not yet matched by HideTool.
	/// </summary>
	public bool IsUsingTool => m_activeToolCounter > 0;

	public bool IsMoving()
	{
		return m_thirdPersonUserControl.MoveVec != Vector3.zero;
	}

	public void TeleportTo(Transform target)
	{
		transform.position = target.position; 
		transform.rotation = target.rotation; 
		// Teleporting sets Hold even if controls were Locked.
		PlayerMovementController.movementMode = PlayerMovementController.MovementMode.Hold;
	}

	public void UseTool(ItemType tool)
	{
		// The trigger name is the enum name, so ItemType.Net fires "Net".
		m_animator.SetTrigger(tool.ToString());
		++m_activeToolCounter;
		SetControlsEnabled(false);
	}
	public void UseTool(ItemType tool, Vector3 targetPosition)
	{
		UseTool(tool);
		LookAt(targetPosition);
	}
	public void StopUsingTool()
	{
		m_animator.SetTrigger("ToolEnd");
	}

	public void ShowTool(ItemType tool)
	{
		GameObject toolGo = GetToolObject(tool);
		if (toolGo)
		{
			toolGo.SetActive(true);
		}
	}
	public void HideTool(ItemType tool)
	{
		GameObject toolGo = GetToolObject(tool);
		if (toolGo)
		{
			toolGo.SetActive(false);
		}
		// The count drops even when the item has no tool object, keeping it in step with UseTool
		// calls.
		--m_activeToolCounter;
		if (m_activeToolCounter == 0)
		{
			SetControlsEnabled(true);
		}
	}
	public void LookAt(Vector3 position)
	{
		iTween.LookTo(this.gameObject, iTween.Hash(
			"looktarget", position,
			"time", _lookAtAnimDuration,
			"easetype", iTween.EaseType.linear,
			"axis", "y"));
	}
	public void SetControlsEnabled(bool isEnabled)
	{
		if (isEnabled)
		{
			// Enabling only moves Locked to Hold and leaves any other mode as it is; disabling
			// always locks.
			if (PlayerMovementController.movementMode == PlayerMovementController.MovementMode.Locked)
			{
				PlayerMovementController.movementMode = PlayerMovementController.MovementMode.Hold;
			}
		}
		else
		{
			PlayerMovementController.movementMode = PlayerMovementController.MovementMode.Locked;
		}		
	}

	#endregion

	#region Internal.

	[Header("Internal References")]
	[SerializeField] public GameObject _candle;
	[SerializeField] public GameObject _hammer;
	[SerializeField] public GameObject _map;
	[SerializeField] public GameObject _net;
	[SerializeField] public GameObject _fishingRod;
	[SerializeField] public GameObject _notebook;
	[SerializeField] public GameObject _questLog;
	[SerializeField] public Transform _netTarget;

	[Header("External References")]
	[SerializeField] public DungeonCrawlerCamera _dungeonCrawlerCamera;
	Animator m_animator;
	ThirdPersonUserControl m_thirdPersonUserControl;
	int m_activeToolCounter;

	[Header("Parameters")]
	[SerializeField] public float _lookAtAnimDuration = 0.5f;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
		m_thirdPersonUserControl = GetComponent<ThirdPersonUserControl>();
	}

	void Start()
	{
		Singleton<StoryManager>.Instance.OnConversationStart += OnConversationStart;
		Singleton<StoryManager>.Instance.OnConversationEnd += OnConversationEnd;
	}

	void OnConversationStart(IEnumerable<ConversationLine> conversation)
	{
		SetControlsEnabled(false);
		m_animator.SetBool("isTalking", true);
	}

	void OnConversationEnd()
	{
		// A conversation that ends during tool use keeps controls locked, and HideTool unlocks
		// them later.
		SetControlsEnabled(m_activeToolCounter == 0);
		m_animator.SetBool("isTalking", false);
	}

	GameObject GetToolObject(ItemType tool)
	{
		switch (tool)
		{
			case ItemType.Candle: return _candle;
			case ItemType.Hammer: return _hammer;
			case ItemType.Map: return _map;
			case ItemType.Net: return _net;
			case ItemType.FishingRod: return _fishingRod;
			case ItemType.Notebook: return _notebook;
			case ItemType.QuestLog: return _questLog;
			// Items without a tool object give null, which ShowTool and HideTool skip.
			default: return null;
		}
	}

	#endregion

} // class EvnoVia.Player
} // namespace EvnoVia
