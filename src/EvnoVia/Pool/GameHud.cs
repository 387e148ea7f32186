/*
 * Controls the pool HUD: a back button, one exercise button per collected rock, and a last button
 * for the SOS exercise. It hides itself during conversations and shows itself again afterwards.
 * Starting an exercise activates its object and hides the buttons. Back closes the active
 * exercise, or leaves for the island scene if none is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia.Pool
{
    public class GameHud : MonoBehaviour
    {
        [SerializeField] public RippleSharp _Ripples;
        [SerializeField] public Button _BackButton;
        [SerializeField] public Transform _ExerciseButtons;
        [SerializeField] public List<GameObject> _Exercises = new List<GameObject>();

        private GameObject _ActiveExercise;


        public void Back()
        {
            Messenger.Invoke("OnUiButtonClicked");
            
            if (_ActiveExercise)
            {
                _ActiveExercise.SetActive(false);
                _ActiveExercise = null;
                ShowExerciseButtons();
                Singleton<XpBar>.Instance.Show();
            }
            else
                LoadingScreen.Instance.Show("island", "Leaving pool...");
        }


        public void Show()
        {
            _BackButton.gameObject.SetActive(true);
            ShowExerciseButtons();
            Singleton<XpBar>.Instance.Show();
        }

        public void Hide()
        {
            _BackButton.gameObject.SetActive(false);
            HideExerciseButtons();
            Singleton<XpBar>.Instance.Hide();
        }


        public void StartExercise(int exercise)
        {
            // Ignored while an exercise is already open.
            if (_ActiveExercise == null)
            {
                _ActiveExercise = _Exercises[exercise];
                _ActiveExercise.SetActive(true);
                HideExerciseButtons();
            }
        }


        private void Awake()
        {
            // The lambda drops the conversation argument so that Hide can be used as the handler.
            Singleton<StoryManager>.Instance.OnConversationStart += conversation => Hide();
            Singleton<StoryManager>.Instance.OnConversationEnd += Show;
            ShowExerciseButtons();
        }


        private void ShowExerciseButtons()
        {
            // Buttons before the last are indexed like rocks and shown only for collected rocks.
            for (var i = 0; i < _ExerciseButtons.childCount - 1; i++)
                _ExerciseButtons.GetChild(i).gameObject.SetActive(Game.DAO.CollectedRocks.Contains(i));
            
            // The last button is the SOS exercise, shown once Game reports it unlocked.
            _ExerciseButtons.GetChild(_ExerciseButtons.childCount - 1).gameObject.SetActive(Singleton<Game>.Instance.SosCrystalUnlocked);
        }


        private void HideExerciseButtons()
        {
            for (var i = 0; i < _ExerciseButtons.childCount; i++)
                _ExerciseButtons.GetChild(i).gameObject.SetActive(false);
        }
    }
}
