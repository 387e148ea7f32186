/*
 * Rebuilds the list of collected message bottles each time the page is enabled. The old rows are
 * destroyed first. Then each MessageBottleType value is checked, in enum order, against the
 * collected set, and each match gets a row that is instantiated, initialised and parented under
 * the group node.
 */
using System;
using UnityEngine;

namespace EvnoVia
{
	public class BottleListPage : MonoBehaviour
	{
		#region inspector properties

		[Header("Internal References"), SerializeField]
		public GameObject _bottleItemGroupNode;

		[Header("Prefabs"), SerializeField]
		public GameObject _bottleItemPrefab;

		#endregion inspector properties

		#region internal methods

		void OnEnable()
		{
			// Destroy is deferred to the end of the frame, so index-based removal still visits
			// every child.
			for( int i = 0; i < _bottleItemGroupNode.transform.childCount; ++i )
			{
				Destroy( _bottleItemGroupNode.transform.GetChild( i ).gameObject );
			}

			MessageBottleType[] messageBottleTypeList = (MessageBottleType[])Enum.GetValues(typeof(MessageBottleType));

			foreach( MessageBottleType mBottleType in messageBottleTypeList )
			{
				if( StoryManager.DAO.collectedBottles.Contains( mBottleType ) )
				{
					BottleListItem bItem = Instantiate( _bottleItemPrefab ).GetComponent<BottleListItem>();
					bItem.Init( mBottleType );
					// Passing false keeps the prefab's local layout instead of its world position.
					bItem.GetComponent<RectTransform>().SetParent( _bottleItemGroupNode.GetComponent<RectTransform>(), false );
					bItem.GetComponent<RectTransform>().localScale = new Vector3( 0.75F, 0.75F, 1.0F ); // a bit smaller
				}
			}
		}

		#endregion internal methods
	}
}
