/*
 * Offers, accepts and closes the player's quests, kept in the session's Quest part. The quest path
 * comes from the story variable $QuestPath: path C takes its quests from the alive list and every
 * other path from the dead list, as the quest pages choose. TriggerQuest offers the next quest
 * through $QuestOffered and $QuestTitle, and every change keeps $ActiveQuestCount and
 * $CompletedQuestCount current for the story's text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
    public class QuestManager : MonoBehaviour
    {
        public static PlayerSessionDAO.QuestDAO DAO
        {
            get { return ApplicationManager.Instance.PlayerSessionDAO.Quest; }
        }

        public QuestPath CurrentQuestPath
        {
            get
            {
                string path;
                if (StoryManager.DAO.variables.TryGetValue("$QuestPath", out path) && !string.IsNullOrEmpty(path))
                {
                    return GenericUtils.ParseEnum<QuestPath>(path, true);
                }
                return QuestPath.Unknown;
            }
        }

        public static List<string> GetQuestList(QuestPath questPath)
        {
            return questPath == QuestPath.C ? ApplicationManager.Instance.AliveQuestIndexDAO.QuestList : ApplicationManager.Instance.DeadQuestIndexDAO.QuestList;
        }

        /// <summary>
        /// Offers the next quest of the current path, unless one is active (Cheats.ForceQuest
        /// offers it anyway) or the list is used up.
        /// </summary>
        public void TriggerQuest()
        {
            var quests = GetQuestList(CurrentQuestPath);
            var offered = (DAO.activeQuests.Count == 0 || Cheats.ForceQuest) && DAO.nextQuest < quests.Count;
            StoryManager.DAO.variables["$QuestOffered"] = offered ? "1" : "0";
            // The title keeps its $lovedone, which the story's text fills in.
            StoryManager.DAO.variables["$QuestTitle"] = offered ? quests[DAO.nextQuest] : string.Empty;
        }

        public void AcceptQuest()
        {
            string offered;
            if (StoryManager.DAO.variables.TryGetValue("$QuestOffered", out offered) && offered == "1")
            {
                DAO.activeQuests.Add(new PlayerSessionDAO.ActiveQuestDAO(DAO.nextQuest));
                DAO.nextQuest++;
                StoryManager.DAO.variables["$QuestOffered"] = "0";
                UpdateQuestCounts();
            }
        }

        public void CompleteQuest(PlayerSessionDAO.ActiveQuestDAO quest)
        {
            CloseQuest(quest, false);
        }

        public void AbortQuest(PlayerSessionDAO.ActiveQuestDAO quest)
        {
            CloseQuest(quest, true);
        }

        /// <summary>
        /// The description is the master text of the story's conversation "Quest [path] [index]".
        /// </summary>
        public string GetQuestDescriptionText(QuestPath questPath, int questIndex)
        {
            return StoryManager.Instance.Story.Conversations["Quest " + questPath + " " + questIndex][0].MasterText;
        }

        void CloseQuest(PlayerSessionDAO.ActiveQuestDAO quest, bool aborted)
        {
            DAO.activeQuests.Remove(quest);
            DAO.completedQuests.Add(new PlayerSessionDAO.CompletedQuestDAO
            {
                QuestPath = CurrentQuestPath,
                QuestIndex = quest.QuestIndex,
                Aborted = aborted,
                PlayerNotes = quest.PlayerNotes
            });
            UpdateQuestCounts();
        }

        static void UpdateQuestCounts()
        {
            StoryManager.DAO.variables["$ActiveQuestCount"] = DAO.activeQuests.Count.ToString();
            StoryManager.DAO.variables["$CompletedQuestCount"] = DAO.completedQuests.Count.ToString();
        }
    }
}
