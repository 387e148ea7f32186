/*
 * One row in the bottle list. Init shows the bottle's title and remembers its type, and a click
 * tells the HUD notebook to go forward to that bottle's content page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
	public class BottleListItem : MonoBehaviour
	{
		#region inspector properties

		[SerializeField]
		public Text				_titleText;

		#endregion inspector properties

		#region public methods

		public void Init( MessageBottleType bottleType )
		{
			_titleText.text = Singleton<ApplicationManager>.Instance.MessageBottleDAO.Messages[bottleType].title;
			_bottleType = bottleType;
		}

		public void OnButton_Click()
		{
			Singleton<GameHud>.Instance.Notebook.Forward( _bottleType );
		}

		#endregion public methods

		#region internal properties

		private MessageBottleType 		_bottleType;

		#endregion internal properties
	}
}
