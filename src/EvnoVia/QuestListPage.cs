/*
 * Builds the quest log list, with one row per active quest followed by one row per completed
 * quest. Row index is the shared key with QuestLogPanel.Forward, which splits an index into active
 * and completed parts the same way, so both must use the same order. Rows are created or destroyed
 * to match the count, and each new row's click handler opens the description for its index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
    public class QuestListPage : MonoBehaviour
    {
        [SerializeField] public QuestListItem _ItemPrefab;
        [SerializeField] public Transform _ItemsRoot;

        public void Init()
        {
            // Counts aborted quests too, so that row indexes stay in line with the completed list
            // even though those rows are hidden.
            int itemCount = QuestManager.DAO.activeQuests.Count + QuestManager.DAO.completedQuests.Count;

            SetItemCount(itemCount);

            for (int i = 0; i < _ItemsRoot.childCount; i++)
            {
                QuestListItem item = _ItemsRoot.GetChild(i).GetComponent<QuestListItem>();

                //Show the active quests
                if (i < QuestManager.DAO.activeQuests.Count)
                {
                    item.Init(StoryManager.Instance.Quests.CurrentQuestPath, QuestManager.DAO.activeQuests[i].QuestIndex, true);
                    item.gameObject.SetActive(true);
                }

                //Show the completed quests after the active ones
                else if (i - QuestManager.DAO.activeQuests.Count < QuestManager.DAO.completedQuests.Count)
                {
                    PlayerSessionDAO.CompletedQuestDAO quest = QuestManager.DAO.completedQuests[i - QuestManager.DAO.activeQuests.Count];

                    //Hide the item for aborted quests
                    if (quest.Aborted)
                    {
                        // The row is hidden but keeps its slot, so later rows still map to the
                        // right completed quest.
                        item.gameObject.SetActive(false);
                    }

                    //Show a completed item for anything else
                    else
                    {
                        item.Init(quest.QuestPath, quest.QuestIndex, false);
                        item.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Grows or shrinks the child list of the items root to itemCount, reusing existing rows.
        /// </summary>
        private void SetItemCount(int itemCount)
        {
            //Create some items
            while (_ItemsRoot.childCount < itemCount)
            {
                QuestListItem item = GameObject.Instantiate(_ItemPrefab);
                // SetParent adds the row as the last child, which the index read below relies on.
                item.GetComponent<RectTransform>().SetParent(_ItemsRoot.GetComponent<RectTransform>(), false);

                // Captures the row's index once, per new row, for the click handler; rows keep
                // their handler when reused, so index order must not change.
                int ItemIndex = _ItemsRoot.childCount - 1;
                item.GetComponent<Button>().onClick.AddListener(() => { GameHud.Instance.QuestLog.Forward(ItemIndex); });
            }

            //Remove the remaining.
            for (int i = itemCount; i < _ItemsRoot.childCount; i++)
            {
                GameObject.Destroy(_ItemsRoot.GetChild(i).gameObject);
            }
        }
    }
}
