/*
 * The island's HUD: it holds the notebook and quest log panels, and hides or shows the backpack
 * button and the XP bar. On waking it hides the loading screen; on starting, while the intro is
 * not complete, it plays the guide's intro.
 */
using UnityEngine;

namespace EvnoVia
{
    public class GameHud : Singleton<GameHud>
    {
        [SerializeField] public NotebookPanel _Notebook;
        [SerializeField] public QuestLogPanel _QuestLog;
        [SerializeField] public InventoryButton _InventoryButton;
        [SerializeField] public OracleIntroAnimation _IntroAnimation;

        public NotebookPanel Notebook { get { return _Notebook; } }
        public QuestLogPanel QuestLog { get { return _QuestLog; } }

        public void HideHud()
        {
            _InventoryButton.SetVisible(false);
            Singleton<XpBar>.Instance.Hide();
        }

        public void ShowHud()
        {
            _InventoryButton.SetVisible(true);
            Singleton<XpBar>.Instance.Show();
        }

        protected override void Awake()
        {
            base.Awake();
            LoadingScreen.Instance.Hide();
        }

        void Start()
        {
            if (!StoryManager.DAO.isIntroComplete)
            {
                _IntroAnimation.Play();
            }
            else
            {
                // Leaving for the cave, pool or tree house locked the controls; back here they return.
                Singleton<CharacterLookup>.Instance.Player.SetControlsEnabled(true);
            }
        }
    }
}
