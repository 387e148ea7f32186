/*
 * Modal yes/no popup. Show fills in the texts, keeps the callback and opens the canvas. Yes and No
 * pass true or false to the callback, when one is set, before closing the canvas. The callback
 * stays stored after an answer until the next Show replaces it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
	public class YesNoPopup : Singleton<YesNoPopup> 
	{
		private Action<bool> _Callback;

		[SerializeField]
		public GameObject _Canvas;

		[SerializeField]
		public Text _Title;

		[SerializeField]
		public Text _Description;

		public void Show( string title, string description, Action<bool> callback )
		{
			_Title.text = title;
			_Description.text = description;
			_Callback = callback;
			_Canvas.SetActive( true );
			Messenger.Invoke( "OnUiPanelDisplayed" );
		}

		public void Yes()
		{
			if( _Callback != null )
			{
				_Callback( true );
			}

			_Canvas.SetActive( false );
			Messenger.Invoke( "OnUiButtonClicked" );
		}

		public void No()
		{
			if( _Callback != null )
			{
				_Callback( false );
			}

			_Canvas.SetActive( false );
			Messenger.Invoke( "OnUiButtonClicked" );
		}
	}
}
