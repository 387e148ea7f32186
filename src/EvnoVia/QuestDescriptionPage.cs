/*
 * Shows the title, description and player notes for one quest in the quest log. It is filled
 * either from an active quest, which can be edited, completed or ignored, or from a completed
 * quest, which is read-only. The active quest kept in a field is the only link back to session
 * data; Close, CompleteQuest and AbortQuest write the notes field back into it before moving the
 * quest log on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
    public class QuestDescriptionPage : MonoBehaviour
    {
        [SerializeField] public Text _QuestTitleText;
        [SerializeField] public Text _QuestDescriptionText;

        [SerializeField] public InputField _NotesInputField;

        [SerializeField] public Button _CompleteButton;
        [SerializeField] public Button _AbortButton;

        /// <summary>
        /// Set only for active quests and null for completed ones, so notes are saved back only for
        /// quests still in progress.
        /// </summary>
        PlayerSessionDAO.ActiveQuestDAO _ActiveQuest;

        /// <summary>
        /// Active quests take their path from the story's current quest path, not from the quest
        /// record.
        /// </summary>
        public void Init(PlayerSessionDAO.ActiveQuestDAO quest)
        {
            _ActiveQuest = quest;
            InitInternal(StoryManager.Instance.Quests.CurrentQuestPath, quest.QuestIndex, true, quest.PlayerNotes);
        }

        /// <summary>
        /// Clears the active reference so Close does not write notes into a quest opened earlier.
        /// </summary>
        public void Init(PlayerSessionDAO.CompletedQuestDAO quest)
        {
            _ActiveQuest = null;
            InitInternal(quest.QuestPath, quest.QuestIndex, false, quest.PlayerNotes);
        }

        private void InitInternal(QuestPath questPath,  int questIndex, bool questActive, string playerNotes)
        {
            // Path C reads titles from the alive quest index, and every other path reads from the
            // dead one, both looked up by the same quest index.
            bool isAlivePath = questPath == QuestPath.C;

            string questTitle = isAlivePath ? ApplicationManager.Instance.AliveQuestIndexDAO.QuestList[questIndex] : ApplicationManager.Instance.DeadQuestIndexDAO.QuestList[questIndex];
            string questDescription = StoryManager.Instance.Quests.GetQuestDescriptionText(questPath, questIndex);

            // Replaces the "$lovedone" placeholder in the title with the story variable of the
            // same name.
            _QuestTitleText.text = questTitle.Replace("$lovedone", StoryManager.DAO.variables["$lovedone"]);
            _QuestDescriptionText.text = StoryManager.Instance.FormatMasterText(questDescription);
            _NotesInputField.text = playerNotes;
            // Notes are editable, with a placeholder, only for an active quest, and completed
            // quests show their saved notes read-only.
            _NotesInputField.enabled = questActive;
            _NotesInputField.placeholder.gameObject.SetActive(questActive);
            _NotesInputField.GetComponent<Text>().text = playerNotes;

            // Complete and Ignore appear only for active quests, which keeps _ActiveQuest set
            // whenever their handlers run.
            _CompleteButton.gameObject.SetActive(questActive);
            _AbortButton.gameObject.SetActive(questActive);
        }      

        /// <summary>
        /// Saves any edited notes back to the active quest before returning to the list, which
        /// rebuilds itself in Back.
        /// </summary>
        public void Close()
        {
            if (_ActiveQuest != null)
            {
                _ActiveQuest.PlayerNotes = _NotesInputField.text;
            }

            GameHud.Instance.QuestLog.Back();
        }

        public void CompleteQuest()
        {
            // Acts only after the player confirms; choosing No leaves the quest and the page
            // unchanged.
            YesNoPopup.Instance.Show("Complete Quest", "This will complete the quest. Are you happy with what you have written?", (bool Result) => 
            {
                if (Result)
                {
                    // Grants the quest XP at the player's position, saves the notes, completes the
                    // quest, then closes the whole quest log instead of returning to the list.
                    XpRewardFactory.Instance.Create(ApplicationManager.Instance.GameConfigDAO.Xp.Rewards.completeQuest, CharacterLookup.Instance.Player.transform.position);
                    _ActiveQuest.PlayerNotes = _NotesInputField.text;
                    StoryManager.Instance.Quests.CompleteQuest(_ActiveQuest);
                    GameHud.Instance.QuestLog.Close();
                }
            });
        }

        public void AbortQuest()
        {
            YesNoPopup.Instance.Show("Ignore Quest", "Are you sure you want to ignore this quest? It will be removed from your Quest Log.", (bool Result) =>
            {
                if (Result)
                {
                    _ActiveQuest.PlayerNotes = _NotesInputField.text;
                    // After the quest is ignored, Back rebuilds the list, where ignored quests are
                    // hidden.
                    StoryManager.Instance.Quests.AbortQuest(_ActiveQuest);
                    GameHud.Instance.QuestLog.Back();
                }
            });
        }
    }
}
