/*
 * Plays UI sounds on the messenger's "OnUiButtonClicked" and "OnUiPanelDisplayed" events, which
 * Bookshelf, BookshelfInteraction and GameHud raise. It subscribes in OnEnable and unsubscribes in
 * OnDisable, so the sounds play only while this component is enabled.
 */
using UnityEngine;

namespace EvnoVia
{
    public class AudioEventListener : MonoBehaviour
    {
        private void OnEnable()
        {
            Messenger.AddListener("OnUiButtonClicked", OnUiButtonClickedCb);
            Messenger.AddListener("OnUiPanelDisplayed", OnUiPanelDisplayedCb);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("OnUiButtonClicked", OnUiButtonClickedCb);
            Messenger.RemoveListener("OnUiPanelDisplayed", OnUiPanelDisplayedCb);
        }

        private void OnUiButtonClickedCb()
        {
            AudioController.Play("sfx_button_click");
        }

        private void OnUiPanelDisplayedCb()
        {
            AudioController.Play("sfx_popup_appear");
        }
    }
}
