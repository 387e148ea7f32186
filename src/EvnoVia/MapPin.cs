/*
 * One map marker, either placed in the scene or created as a mission pin. Whether it is discovered
 * is worked out on each read from whether its name is in the map's discovered set. UpdateUI uses
 * that to pick the icon and label, and positions the pin from its world waypoint. Select forwards
 * the pin to the map that is currently open.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
	public class MapPin : MonoBehaviour
	{
		#region inspector properties

		[SerializeField]
		public Sprite _Icon;

		[SerializeField]
		public Sprite _UndiscoveredIcon;

		[SerializeField]
		public string _Name;

		[SerializeField]
		public string _Description;

		[SerializeField]
		public Transform _LocationWP;

		[SerializeField]
		public Image _IconImage;

		[SerializeField]
		public Text _LabelText;

		#endregion inspector properties

		#region public properties

		public Sprite Icon
		{
			get
			{
				return _Icon;
			}
		}

		public Sprite UndiscoveredIcon
		{
			get
			{
				return _UndiscoveredIcon;
			}
		}

		public string Name
		{
			get
			{
				return _Name;
			}
		}

		public string Description
		{
			get
			{
				return _Description;
			}
		}

		public Transform LocationWP
		{
			get
			{
				return _LocationWP;
			}
		}

		public bool IsDiscovered
		{
			get
			{
				// A null or empty name never counts as discovered.
				return ! string.IsNullOrEmpty(Name) && MapPanel.DAO.discoveredPins.Contains( Name );
			}
		}

		public bool IsMission { get; private set; }

		#endregion public properties

		#region public methods

		public void SetupAsMissionObjective( string missionName, MissionObjective objective )
		{
			// The mission name becomes the pin name, so the discovery lookup and the details title
			// use it.
			_Name = missionName;
			_Description = objective.Description;
			_LocationWP = objective.Target.transform;

			IsMission = true;
		}

		public void Select()
		{
			// ActiveMap is only set while a MapPanel is enabled.
			MapPanel.ActiveMap.SelectPin( this );

			Messenger.Invoke("OnUiButtonClicked");
		}

		public void UpdateUI()
		{
			// Falls back to _Icon when no undiscovered icon is assigned.
			_IconImage.sprite = !IsDiscovered && _UndiscoveredIcon != null ? _UndiscoveredIcon : _Icon;
			_LabelText.text = IsDiscovered ? Name : string.Empty;
			GetComponent<RectTransform>().anchoredPosition = MapPanel.ConvertWorldToMapPosition( LocationWP.position );
		}

		#endregion public methods
	}
}
