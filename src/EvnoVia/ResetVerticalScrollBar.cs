/*
 * Each time the object is enabled, moves the assigned scroll content back to y 0 while keeping its
 * x.
 */
using UnityEngine;

namespace EvnoVia {
	public class ResetVerticalScrollBar : MonoBehaviour {
        [SerializeField]
        public RectTransform _scrollRectContentTranform;

		void OnEnable() {
			_scrollRectContentTranform.anchoredPosition = new Vector2( _scrollRectContentTranform.anchoredPosition.x, 0f);
		}
	}
}
