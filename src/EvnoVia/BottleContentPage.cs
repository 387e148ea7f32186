/*
 * Shows one message bottle as a page: a title plus body content generated from prefabs into a
 * scrollable container. Init looks up the bottle's properties, passes the description and an asset
 * path built from the bottle type to GenericUtils, and chooses whether the back button or the
 * close button is shown. Enabling the page scrolls back to the top. Disabling it destroys the
 * generated content, so the next Init starts from an empty container.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
	public class BottleContentPage : MonoBehaviour
	{
		#region inspector properties

		[Header("Internal References"), SerializeField]
		public Text _titleText;	
		[SerializeField]
		public RectTransform _scrollRectContentTranform;

		[SerializeField]
		public GameObject _backButton;

		[SerializeField]
		public GameObject _closeButton;

		[Header("Prefabs"), SerializeField]
		public Text _contentTextPrefab;	

		[SerializeField]
		public TextLink _textLinkPrefab;

		[SerializeField]
		public Image _contentImagePrefab;

		#endregion inspector properties

		#region public methods

		public void Init( MessageBottleType bottleType, bool allowBack )
		{
			var messageProperties = Singleton<ApplicationManager>.Instance.MessageBottleDAO.Messages[bottleType];

			_titleText.text = messageProperties.title;
			// The resource path is "perspectives/" followed by the enum value's name, so the
			// bottle type MyBottle becomes "perspectives/MyBottle".
			GenericUtils.GeneratePageContent(
				messageProperties.description,
				"perspectives/" + bottleType.ToString(),
				_contentTextPrefab,
				_contentImagePrefab,
				_textLinkPrefab,
				_scrollRectContentTranform);

			// Exactly one of the two buttons is active, depending on allowBack.
			_backButton.SetActive(allowBack);
			_closeButton.SetActive(!allowBack);
		}

		#endregion public methods

		#region internal methods

		void OnEnable()
		{
			// Only the vertical offset is reset to 0, and the horizontal one is kept.
			_scrollRectContentTranform.anchoredPosition = new Vector2( _scrollRectContentTranform.anchoredPosition.x, 0.0F );
		}

		void OnDisable()
		{
			// Destroy takes effect at the end of the frame, so childCount and the indices stay
			// valid for the whole loop.
			for( int i = 0; i < _scrollRectContentTranform.childCount; ++i )
			{
				Destroy( _scrollRectContentTranform.GetChild( i ).gameObject );
			}
		}

		#endregion internal methods
	}
}
