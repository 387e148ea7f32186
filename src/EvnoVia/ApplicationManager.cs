/*
 * Holds one scene-persistent manager that creates every data-access object and loads them from
 * their configured paths when the first instance wakes. Start reads the loaded player session to
 * choose one analytics event. Pausing writes only the player session back. The stores are exposed
 * through read-only properties.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
    public class ApplicationManager : Singleton<ApplicationManager>
    {
        /// <summary>
        /// Each path is passed as-is to the matching Parse call in Awake, so changing one in the
        /// Inspector changes what that store loads.
        /// </summary>
        [Header("Parameters")]
        [SerializeField]
        public string _gameConfigPath = "config";
        [SerializeField]
        public string _deadQuestsPath = "deadQuests";
        [SerializeField]
        public string _aliveQuestsPath = "aliveQuests";
        [SerializeField]
        public string _bottlesPath = "bottles";
        [SerializeField]
        public string _storiesPath = "stories";
        [SerializeField]
        public string _emotionsPath = "emotions";
        [SerializeField]
        public string _notificationsPath = "notifications";

        private GameConfigDAO m_gameConfigDAO = new GameConfigDAO();
        public GameConfigDAO GameConfigDAO
        {
            get
            {
                return m_gameConfigDAO;
            }
        }

        private PlayerSessionDAO m_playerSessionDAO = new PlayerSessionDAO();
        public PlayerSessionDAO PlayerSessionDAO { get { return m_playerSessionDAO; } }

        /// <summary>
        /// Dead and alive quests share one DAO type but are separate instances fed from different
        /// paths.
        /// </summary>
        private QuestIndexDAO m_deadQuestIndexDAO = new QuestIndexDAO();
        public QuestIndexDAO DeadQuestIndexDAO { get { return m_deadQuestIndexDAO; } }

        private QuestIndexDAO m_aliveQuestIndexDAO = new QuestIndexDAO();
        public QuestIndexDAO AliveQuestIndexDAO { get { return m_aliveQuestIndexDAO; } }

        private MessageBottleDAO m_messageBottleDAO = new MessageBottleDAO();
        public MessageBottleDAO MessageBottleDAO { get { return m_messageBottleDAO; } }

        private StoryDAO m_storyDAO = new StoryDAO();
        public StoryDAO StoryDAO { get { return m_storyDAO; } }

        private EmotionsDAO m_emotionsDAO = new EmotionsDAO();
        public EmotionsDAO EmotionsDAO { get { return m_emotionsDAO; } }

        private NotificationDAO m_notificationDAO = new NotificationDAO();
        public NotificationDAO NotificationDAO { get { return m_notificationDAO; } }



        protected void Awake()
        {
            // Loading runs only when RegisterSingleton returns true, so a duplicate manager
            // neither reloads data nor marks itself persistent.
            if (RegisterSingleton())
            {
                // This object was just created, so we want it to live between scenes
                DontDestroyOnLoad(this.gameObject);

                // persistence of objects
                m_gameConfigDAO.Parse(_gameConfigPath);
                m_playerSessionDAO.Load();
                m_aliveQuestIndexDAO.Parse(_aliveQuestsPath);
                m_deadQuestIndexDAO.Parse(_deadQuestsPath);
                m_messageBottleDAO.Parse(_bottlesPath);
                m_storyDAO.Parse(_storiesPath);
                m_emotionsDAO.Parse(_emotionsPath);
                m_notificationDAO.Parse(_notificationsPath);
            }
        }

        private void Start()
        {
            // Unity runs Start after Awake, so Player is read after Load has filled it.
            if (m_playerSessionDAO.Player.isFirstGame)
            {
                // Notify the start of the first game with a custom event
                UnityEngine.Analytics.Analytics.CustomEvent("Play");
                m_playerSessionDAO.Player.isFirstGame = false;
            } else
            {
                // Notify the start with a custom event
                UnityEngine.Analytics.Analytics.CustomEvent("Play - again");
            }
        }

        /// <summary>
        /// Unity passes true when the app is paused, and only then is the player session persisted;
        /// quests, bottles, stories and emotions are not saved here.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                Save();
            }
        }

        void Save()
        {
            m_playerSessionDAO.Save();
        }
    }
}
