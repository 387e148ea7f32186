/*
 * The tree house HUD's exit button loads the island scene behind the loading screen; on waking,
 * the HUD hides that screen.
 */
using UnityEngine;

namespace EvnoVia.TreeHouse
{
    public class GameHud : MonoBehaviour
    {
        public void OnExitButton_Click()
        {
            LoadingScreen.Instance.Show("island", string.Empty);
            Messenger.Invoke("OnUiButtonClicked");
        }

        void Awake()
        {
            LoadingScreen.Instance.Hide();
        }
    }
}
