/*
 * Base behaviour for conversation characters: it mirrors talking and walking into Animator bools,
 * feeds a fresh random float to the Animator every frame, and reacts to StoryManager conversation
 * events. When a conversation starts that has a line for this character's name, the character is
 * marked as talking. If it is standing still, it and the player turn to face each other.
 * Conversation end clears talking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
[RequireComponent(typeof(Animator))]
public class NPC : MonoBehaviour
{

	#region Public members.

	[SerializeField] string _Name;
	public string Name => _Name;

	public bool IsTalking
	{
		get { return Animator.GetBool(_TalkingParameter);}
		set { Animator.SetBool(_TalkingParameter, value);}
	}

	public bool IsWalking
	{
		get { return Animator.GetBool(_WalkingParameter);}
		set { Animator.SetBool(_WalkingParameter, value);}
	}

	public void LookAt(Vector3 position)
	{
		iTween.LookTo(this.gameObject, iTween.Hash(
			"looktarget", position,
			"time", _lookAtAnimDuration,
			"easetype", iTween.EaseType.linear,
			"axis", "y"));
	}

	#endregion

	#region Internal MonoBehaviour.

	protected void Awake()
	{
		// Animator is assigned here, so the properties and LookAt only work after Awake.
		Animator = GetComponent<Animator>();
	}
	protected void Start()
	{
		Singleton<StoryManager>.Instance.OnConversationStart += OnConversationStart;
		Singleton<StoryManager>.Instance.OnConversationEnd += OnConversationEnd;
	}
	protected void Update()
	{
		Animator.SetFloat(_RandomParameter, UnityEngine.Random.value);
	}

	#endregion

	#region Internals.
	
	[SerializeField] float _lookAtAnimDuration = 0.5f;

	protected Animator Animator { get; private set; }

	static readonly int _RandomParameter = Animator.StringToHash("random");
	static readonly int _TalkingParameter = Animator.StringToHash("isTalking");
	static readonly int _WalkingParameter = Animator.StringToHash("isWalking");

	protected virtual void OnConversationStart(IEnumerable<ConversationLine> conversation)
	{
		foreach (var line in conversation)
		{
			// Matching ignores case, and the loop stops at the first line for this character.
			if (line.Character.Equals(_Name, StringComparison.InvariantCultureIgnoreCase))
			{
				IsTalking = true;
				if (!IsWalking)
				{
					Singleton<CharacterLookup>.Instance.Player.LookAt(transform.position);
					LookAt(Singleton<CharacterLookup>.Instance.Player.transform.position);
				}
				break;
			}
		}
	}
	protected virtual void OnConversationEnd()
	{
		IsTalking = false;
	}

	#endregion

} // EvnoVia.NPC
} // namespace EvnoVia
