/*
 * One firefly of the island, one for each FireflyType. It counts as caught once its conversation
 * "Firefly_<Type>" has been displayed, and a caught firefly is hidden when it wakes. Catch swings
 * the net at it, holds it in the net, gives the grabFirefly XP and plays its conversation, after
 * which the firefly goes into the candle. Recall brings a caught firefly out to hover by the
 * player; FlyAway sends it up and away, and Deactivate hides it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
	public class Firefly : MonoBehaviour
	{
		#region inspector properties

		[SerializeField]
		public FireflyType _Type;

		[SerializeField]
		public Vector3 _HoverOffset = new Vector3( 0.0f, 1.5f, 0.75f );

		[SerializeField]
		public float _HoverSpeed = 2.0f;

		[SerializeField]
		public float _NetDelay = 0.5f;

		[SerializeField]
		public float _FlyAwaySpeed = 3.0f;

		[SerializeField]
		public float _FlyAwayTime = 2.0f;

		#endregion inspector properties

		#region public properties

		public static readonly List<Firefly> AllFireflies = new List<Firefly>();

		public FireflyType Type { get { return _Type; } }

		public FireflyState State { get; private set; }

		#endregion public properties

		#region public methods

		public void Catch()
		{
			StartCoroutine( CoCatch() );
		}

		public void ForceCatch()
		{
			StoryManager.DAO.displayedConversations.Add( ConversationName.ToLowerInvariant() );
			Deactivate();
		}

		public void Recall()
		{
			gameObject.SetActive( true );
			transform.position = Player.transform.position;
			State = FireflyState.Hovering;
		}

		public void FlyAway()
		{
			State = FireflyState.FlyingAway;
			StartCoroutine( CoFlyAway() );
		}

		public void Deactivate()
		{
			State = FireflyState.Inactive;
			gameObject.SetActive( false );
		}

		#endregion public methods

		#region internal methods

		void Awake()
		{
			AllFireflies.Add( this );
			State = FireflyState.Flying;

			if( Singleton<StoryManager>.Instance.IsConversationDisplayed( ConversationName ) )
			{
				Deactivate();
			}
		}

		void OnDestroy()
		{
			AllFireflies.Remove( this );
		}

		void Update()
		{
			if( State == FireflyState.Hovering )
			{
				var hoverPosition = Player.transform.position + Player.transform.rotation * _HoverOffset;
				transform.position = Vector3.Lerp( transform.position, hoverPosition, _HoverSpeed * Time.deltaTime );
			}
		}

		IEnumerator CoCatch()
		{
			State = FireflyState.Caught;

			// Swing the net and hold the firefly in it until the tool is put away.
			Player.UseTool( ItemType.Net, transform.position );
			yield return new WaitForSeconds( _NetDelay );
			while( Player.IsUsingTool )
			{
				transform.position = Player.NetTarget.position;
				yield return null;
			}
			Player.SetControlsEnabled( false );

			Singleton<XpRewardFactory>.Instance.Create( Singleton<ApplicationManager>.Instance.GameConfigDAO.Xp.Rewards.grabFirefly, transform.position );
			yield return new WaitForXpReward();

			yield return new WaitForConversation();
			Singleton<StoryManager>.Instance.StartConversation( ConversationName );
			yield return new WaitForConversation();

			Deactivate();
		}

		IEnumerator CoFlyAway()
		{
			for( var timer = 0.0f; timer < _FlyAwayTime; timer += Time.deltaTime )
			{
				transform.position += ( Vector3.up + transform.forward ) * _FlyAwaySpeed * Time.deltaTime;
				yield return null;
			}

			Deactivate();
		}

		#endregion internal methods

		#region internal properties

		string ConversationName { get { return "Firefly_" + _Type; } }

		Player Player { get { return Singleton<CharacterLookup>.Instance.Player; } }

		#endregion internal properties
	}
}
