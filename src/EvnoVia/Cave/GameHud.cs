/*
 * Controls the cave's back button, which plays the click sound and leaves for the "island" scene
 * behind a loading screen. The button hides whenever a conversation starts and reappears when one
 * ends. FirstPersonPlayer also hides and shows it through Lock and Unlock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia.Cave
{
    public class GameHud : Singleton<GameHud>
    {
        [SerializeField]
        private Button _BackButton;

        public void Back()
        {
            Messenger.Invoke("OnUiButtonClicked");
            LoadingScreen.Instance.Show("island", "Leaving cave...");
        }

        public void Show()
        {
            _BackButton.gameObject.SetActive(true);
        }

        public void Hide()
        {
            _BackButton.gameObject.SetActive(false);
        }

        protected new void Awake()
        {
            base.Awake();

            StoryManager.Instance.OnConversationStart += delegate (IEnumerable<ConversationLine> _)
            {
                Hide();
            };

            StoryManager.Instance.OnConversationEnd += delegate
            {
                Show();
            };
        }
    }
}
