using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace EvnoVia
{
	public class ItemFoundAnimation : MonoBehaviour 
	{
		#region inspector properties

		[SerializeField]
		public RectTransform 				_canvasRectTransform;
		[SerializeField]
		public RectTransform 				_backpackRectTransform;
		[SerializeField]
		public Image						_itemImage;
		[SerializeField]
		public List<ItemFoundInfo> 			_itemFoundInfoList = new List<ItemFoundInfo>();

		#endregion inspector properties

		#region public methods

		public void OnItemFoundCb( Vector3 worldPosition, ItemType itemType  )
		{
			// Get the icon from the list base on the item type.
			if( ! m_itemTypeToSprite.ContainsKey( itemType ) ) return;

			// Change the sprite depending on the map object item type
			_itemImage.sprite = m_itemTypeToSprite[itemType];

			// Set starting scale values for animation to 0
			_itemImage.rectTransform.localScale = Vector3.zero;

			// Activate the game object so it ticks and moves.
			_itemImage.gameObject.SetActive( true );

			// Set the anchored position
			_itemImage.GetComponent<RectTransform>().anchoredPosition = GenericUtils.WorldToCanvasPosition( worldPosition, _canvasRectTransform );

			// Start animation that places this icon in the backpack icon.
			StartCoroutine( UpdateAnimation() );
		}

		public void OnUpdateValueTo( Vector2 position ) 
		{
			_itemImage.rectTransform.anchoredPosition = position;
		}

		#endregion public methods

		#region internal methods

		void Awake()
		{
			// build map
			foreach( ItemFoundInfo itemFoundInfo in _itemFoundInfoList )
			{
				m_itemTypeToSprite.Add( itemFoundInfo.itemType, itemFoundInfo.sprite );
			}
		}

		void OnEnable()
		{
			Messenger<Vector3, ItemType>.AddListener( "OnItemFound", OnItemFoundCb );
		}

		void OnDisable()
		{
			Messenger<Vector3, ItemType>.RemoveListener( "OnItemFound", OnItemFoundCb );
		}

		IEnumerator UpdateAnimation()
		{
			// Animation 1
			{
				Hashtable animHt = iTween.Hash(
					"scale", new Vector3( 1.0F, 1.0F, 1.0F ),
					"time", 0.35F,
					"easetype", iTween.EaseType.easeOutBack);


				iTween.ScaleTo( _itemImage.gameObject, animHt );

				while (iTween.Count(_itemImage.gameObject) > 0)
				{
					yield return null;
				}
			}

			// Animation 2

			// Start move animation
			// The destination is the InventoryButton
			{
				// world space corners of the backpack icon
				Vector3[] backpackCorners = new Vector3[4];
				_backpackRectTransform.GetWorldCorners ( backpackCorners ); 

				// canvas space corners of the backpack icon
				for( int i = 0; i < backpackCorners.Length; ++i )
				{
					backpackCorners[i] = _canvasRectTransform.InverseTransformVector( backpackCorners[i] );
				}

				// size of the backpack icon
				Vector2 backpackSize = new Vector2 ( backpackCorners[2].x - backpackCorners[0].x, 
													 backpackCorners[1].y - backpackCorners[0].y );
				// move to middle of the backpack icon
				Vector2 backpackCenter = new Vector2 ( backpackSize.x * 0.5F + backpackCorners[0].x, 
													   backpackSize.y * 0.5F + backpackCorners[0].y );
				

				// center screen
				backpackCenter = new Vector2 ( -_canvasRectTransform.rect.width * 0.5F + backpackCenter.x, 
														       -_canvasRectTransform.rect.height * 0.5F + backpackCenter.y );

				Hashtable animHt = iTween.Hash(
					"from", _itemImage.rectTransform.anchoredPosition,
					"to", backpackCenter,
					"time", 0.75F,
					"easetype", iTween.EaseType.easeInBack,
					"onupdatetarget", gameObject,
					"onupdate", "OnUpdateValueTo");

				iTween.ValueTo( _itemImage.gameObject, animHt );

				while (iTween.Count(_itemImage.gameObject) > 0)
				{
					yield return null;
				}
			}

			_itemImage.gameObject.SetActive( false );

			// Do scale animation
			iTween.PunchScale 
			(
				_backpackRectTransform.gameObject,
				iTween.Hash
				(
					"amount", new Vector3( 0.25F, 0.25F, 0.25F ),
					"time", 1.0F
				)
			);
		}
		#endregion internal methods

		#region internal classes

		[System.Serializable]
		public class ItemFoundInfo
		{
			// map object item type
			public ItemType itemType;
			// sprite associated to it
			public Sprite sprite;
		}

		#endregion internal classes

		#region internal members

		Dictionary<ItemType, Sprite> m_itemTypeToSprite = new Dictionary<ItemType, Sprite>();

		#endregion internal members
	}
}
