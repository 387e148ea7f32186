/*
 * Quest log panel that moves between the quest list page and one quest's description page. Open
 * and Back rebuild the list each time, so quests completed or ignored since are shown, and Forward
 * turns a list row index into an active or completed quest using the same ordering as the list.
 * Each action sends a UI message through the Messenger.
 */
using UnityEngine;

namespace EvnoVia
{
    public class QuestLogPanel : AnimatedPanel
    {
        [SerializeField] public QuestListPage _ListPage;
        [SerializeField] public QuestDescriptionPage _DescriptionPage;

        
        /// <summary>
        /// Always starts on the list page, with the description page hidden.
        /// </summary>
        public void Open()
        {
            Messenger.Invoke("OnUiPanelDisplayed");
            gameObject.SetActive(true);
            _ListPage.gameObject.SetActive(true);
            _DescriptionPage.gameObject.SetActive(false);
            _ListPage.Init();
            Show();
        }

        /// <summary>
        /// Row indexes below the active count pick an active quest; the rest are offset into the
        /// completed list. An index past both lists leaves the description page without fresh data.
        /// </summary>
        public void Forward(int itemIndex)
        {
            Messenger.Invoke("OnUiButtonClicked");
            _ListPage.gameObject.SetActive(false);
            _DescriptionPage.gameObject.SetActive(true);

            if (itemIndex < QuestManager.DAO.activeQuests.Count)
            {
                _DescriptionPage.Init(QuestManager.DAO.activeQuests[itemIndex]);
            }
            else if (itemIndex - QuestManager.DAO.activeQuests.Count < QuestManager.DAO.completedQuests.Count)
            {
                _DescriptionPage.Init(QuestManager.DAO.completedQuests[itemIndex - QuestManager.DAO.activeQuests.Count]);
            }
        }

        /// <summary>
        /// Returns to the list and rebuilds it, so changes made on the description page show up.
        /// </summary>
        public void Back()
        {
            Messenger.Invoke("OnUiButtonClicked");
            _ListPage.gameObject.SetActive(true);
            _DescriptionPage.gameObject.SetActive(false);
            _ListPage.Init();
        }

        public void Close()
        {
            Messenger.Invoke("OnUiButtonClicked");
            // Hides the whole panel.
            Hide(true);
        }
    }
}
