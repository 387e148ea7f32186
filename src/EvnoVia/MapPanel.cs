/*
 * The map screen. It places the player pin and every map pin by converting world XZ coordinates to
 * map coordinates. It adds temporary pins for the active mission objectives that are shown on the
 * map, and opens a details panel with an optional fast travel for the selected pin. ActiveMap
 * points to this panel while it is enabled so that pins can report a selection. OnDisable destroys
 * only the mission pins it created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
	public class MapPanel : AnimatedPanel
	{
		#region inspector properties

		[SerializeField]
		public string _UndiscoveredDescription;

		[Header("Internal References"), SerializeField]
		public RectTransform _PinsContainer;

		[SerializeField]
		public RectTransform _PlayerPin;
		
		[SerializeField]
		public GameObject _SelectedPanel;
		
		[SerializeField]
		public Image _SelectedIcon;
		
		[SerializeField]
		public Text _SelectedTitle;
		
		[SerializeField]
		public Text _SelectedDescription;
		
		[SerializeField]
		public GameObject _FastTravelButton;
		
		[Header("External References"), SerializeField]
		public InteractionTrigger _PoolTrigger;

		[SerializeField]
		public GameObject _MissionPinPrefab;

		#endregion inspector properties

		#region public properties

		public static PlayerSessionDAO.MapDAO DAO { get { return Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Map; } }
		public static MapPanel ActiveMap { get; private set; }

		#endregion public properties

		#region public methods

		public void SelectPin( MapPin pin )
		{
			_SelectedPin = pin;
			
			_SelectedPanel.SetActive( true );
			_SelectedIcon.sprite = pin.Icon;
			_SelectedTitle.text = pin.Name;
			// Mission pins always show their objective text; other pins show the placeholder until
			// they are discovered.
			_SelectedDescription.text = pin.IsDiscovered || pin.IsMission ? pin.Description : _UndiscoveredDescription;

			// Fast travel is offered only for discovered pins.
			_FastTravelButton.SetActive( pin.IsDiscovered );
		}
		
		public void FastTravel()
		{
			// Uses the pin stored by SelectPin.
			Singleton<CharacterLookup>.Instance.Player.TeleportTo( _SelectedPin.LocationWP );
			VfxFactory.CreateVfx( VfxFactory.vfx_id_type.VFX_ID_CIRCULAR_LIGHT_WALL, _SelectedPin.LocationWP.position, null );

			_SelectedPanel.SetActive( false );
			_SelectedPin = null;

			Messenger.Invoke("OnUiButtonClicked");

			Hide( true );
		}

		public void CloseSelection()
		{
			_SelectedPanel.SetActive( false );
			_SelectedPin = null;

			Messenger.Invoke("OnUiButtonClicked");
		}
		
		public void Close()
		{
			Messenger.Invoke("OnUiButtonClicked");

			Hide( true );
		}

		public static Vector2 ConvertWorldToMapPosition( Vector3 worldPosition )
		{
			// The world Y is ignored. For example, world (247, y, 259) minus (147, 159) gives
			// (100, 100), which times 2.1 gives (210, 210).
			return ( new Vector2( worldPosition.x, worldPosition.z ) - MAP_ORIGIN ) * WORLD_TO_MAP_SCALE;
		}

		#endregion public methods

		#region internal methods

		void OnEnable()
		{
			ActiveMap = this;

			_PlayerPin.anchoredPosition = ConvertWorldToMapPosition( Singleton<CharacterLookup>.Instance.Player.transform.position );

			// Created before the refresh loop so that the new mission pins get their icon, label
			// and position too.
			CreateMissionPins();

			// By default, GetComponentsInChildren skips inactive pins.
			foreach( MapPin pin in GetComponentsInChildren<MapPin>() )
			{
				pin.UpdateUI();
			}
			
			_SelectedPanel.SetActive( false );
			
			Show();

			Messenger.Invoke("OnUiPanelDisplayed");
		}

		void OnDisable()
		{
			ActiveMap = null;

			foreach( MapPin pin in m_missionPins )
			{
				Destroy( pin.gameObject );
			}

			m_missionPins.Clear();
		}

		void CreateMissionPins()
		{
			foreach( MissionSetup mission in Singleton<MissionManager>.Instance.GetMissionsInProgress() )
			{
				IEnumerable<MissionObjective> objectives = Singleton<MissionManager>.Instance.GetActiveObjectives( mission.Name );
				
				foreach( MissionObjective objective in objectives )
				{
					if( objective.ShowOnMap )
					{
						var instance = Instantiate( _MissionPinPrefab ).GetComponent<MapPin>();
						// false keeps the prefab's local layout inside the container.
						instance.transform.SetParent( _PinsContainer, false );
						instance.SetupAsMissionObjective( mission.Name, objective );
						
						m_missionPins.Add( instance );
					}
				}
			}
		}

		#endregion internal methods

		#region internal properties

		const float WORLD_TO_MAP_SCALE = 2.1f;
		static readonly Vector2 MAP_ORIGIN = new Vector2( 147, 159 );

		MapPin _SelectedPin;

		List<MapPin> m_missionPins = new List<MapPin>();

		#endregion internal properties
	}
}
