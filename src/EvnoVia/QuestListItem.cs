/*
 * Fills one quest log row with the quest title and shows a completion label only for quests that
 * are no longer active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
    public class QuestListItem : MonoBehaviour
    {
        [SerializeField] public Text _titleText;
        [SerializeField] public Text _completeText;

        public void Init(QuestPath questPath, int questIndex, bool questActive)
        {
            // Takes the title from the alive quest list for path C and from the dead list
            // otherwise, then substitutes the "$lovedone" variable.
            bool isAlivePath = questPath == QuestPath.C;
            string questTitle = isAlivePath ? ApplicationManager.Instance.AliveQuestIndexDAO.QuestList[questIndex] : ApplicationManager.Instance.DeadQuestIndexDAO.QuestList[questIndex];

            _titleText.text = questTitle.Replace("$lovedone", StoryManager.DAO.variables["$lovedone"]);
            _completeText.gameObject.SetActive(!questActive);
        }
    }
}
