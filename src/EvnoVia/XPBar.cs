/*
 * Shows the player's level and XP. AddXP only adds to the stored XP, and Update then animates the
 * bar toward it. It levels the player up, carrying over any spare XP, when the animated value
 * passes the current level's threshold. The animated value is kept apart from the stored XP so the
 * bar can catch up gradually, and UpdateUI resyncs the two after each level change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

namespace EvnoVia
{
    public class XpBar : Singleton<XpBar>
    {
        [Header("Internal References")]
        [SerializeField] public Text _LevelValueText;
        [SerializeField] public Text _LevelUpText;
        [SerializeField] public Text _ProgressText;

        [SerializeField] public Image _FillBarImage;

        [SerializeField] public float _FillAnimSpeed = 1.0f;

        /// <summary>
        /// Animated XP shown by the bar. It trails PlayerDAO.xp while filling and is reset to it by
        /// UpdateUI.
        /// </summary>
        private float   _FillAnimXp  = 0.0f;
        /// <summary>
        /// Width of a full bar, read once in Awake; fill fractions are scaled by it.
        /// </summary>
        private float   _FillWidth   = 0.0f;

        public GameConfigDAO.XpConfig ConfigDAO
        {
            get { return ApplicationManager.Instance.GameConfigDAO.Xp; }
        }
        public PlayerSessionDAO.PlayerDAO PlayerDAO
        {
            get { return ApplicationManager.Instance.PlayerSessionDAO.Player; }
        }
        public bool IsFilling
        {
            // Stays false at the last configured level, so XP added there never animates or levels
            // up.
            get { return _FillAnimXp < PlayerDAO.xp && PlayerDAO.level < ConfigDAO.Levels.Count - 1; }
        }

        public void AddXP(int xp)
        {
            // Only the stored XP changes here; Update animates the fill and handles level-ups
            // later.
            PlayerDAO.xp += xp;
            iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(0.25f, 0.25f, 0.25f), "time", 1.0f));
        }

        public void Show()
        {
            GetComponent<CanvasGroup>().alpha = 1.0f;
        }

        public void Hide()
        {
            GetComponent<CanvasGroup>().alpha = 0.0f;
        }

        override protected void Awake()
        {
            base.Awake();

            _LevelUpText.enabled = false;
            // Captured before any fill is set, so it must be the bar's full authored width.
            _FillWidth = _FillBarImage.rectTransform.sizeDelta.x;
        }

        void OnEnable()
        {
            UpdateUI();
        }

        // Update is called once per frame
        void Update()
        {
            //  Don't do anything while the game is paused
            if (Time.timeScale <= 0.0f)
                return;

            if (IsFilling)
            {
                GameConfigDAO.XpLevel level = ConfigDAO.Levels[PlayerDAO.level];

                int maxXp = level.XpForNextLevel;

                // Moves at _FillAnimSpeed XP per second of scaled time. Example: speed 1 with 5 XP
                // to add takes five seconds.
                _FillAnimXp += Time.deltaTime * _FillAnimSpeed;

                // Spare XP carries into the next level. Example: with a threshold of 100 and 130
                // XP, the player goes up one level with 30 XP, and UpdateUI resets the animation
                // to 30.
                if (_FillAnimXp > level.XpForNextLevel)
                {
                    PlayerDAO.xp -= level.XpForNextLevel;
                    PlayerDAO.level++;
                    UpdateUI();
                    GetComponent<Animator>().SetTrigger("Level Up");
                    AudioController.Play("0024_success_cue_04");
                    Analytics.CustomEvent("Level Up", new Dictionary<string, object>{
                        {"Level" , PlayerDAO.level}
                    });

                    StoryManager.Instance.StartConversation("Level Up!");
                }
                else
                {
                    // Fill is animated XP as a fraction of this level's threshold.
                    SetFillAmount(_FillAnimXp / maxXp);
                }
            }
        }

        /// <summary>
        /// Redraws the level name, progress text and fill from stored data, and snaps the animated
        /// XP to the stored XP.
        /// </summary>
        void UpdateUI()
        {
            int maxXp = ConfigDAO.Levels[PlayerDAO.level].XpForNextLevel;

            _LevelValueText.text = ConfigDAO.Levels[PlayerDAO.level].LevelName;

            // At the last level, the bar shows "MAX" and stays full whatever XP is stored.
            if (PlayerDAO.level < ConfigDAO.Levels.Count - 1)
            {
                _ProgressText.text = maxXp.ToString() + "XP";
                SetFillAmount(PlayerDAO.xp / (float)maxXp);
            }
            else
            {
                _ProgressText.text = "MAX";
                SetFillAmount(1.0f);
            }

            _FillAnimXp = PlayerDAO.xp;
        }

        private void SetFillAmount(float fill)
        {
            _FillBarImage.rectTransform.sizeDelta = new Vector2(fill * _FillWidth, _FillBarImage.rectTransform.sizeDelta.y);
        }
    }
}
