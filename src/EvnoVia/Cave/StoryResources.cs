/*
 * Pairs a story key with its picture and one audio clip per chapter. It answers whether a chapter
 * has been played by looking it up in the session's playedStoryChapters set.
 */
namespace EvnoVia.Cave
{
    using System;

    using UnityEngine;

    [Serializable]
    public struct StoryResources
    {
        public string Story;
        public Sprite Picture;
        public AudioClip ThePerson;
        public AudioClip TheHeartOfTheStory;
        public AudioClip TheChallenge;
        public AudioClip Helpers;
        public AudioClip SpecialObject;
        public AudioClip TheLesson;
        public AudioClip Unsaid;

        public bool IsChapterPlayed(StoryChapter chapter)
        {
            // PlayedStoryAudioFileDAO is a struct, so the HashSet compares its fields by value. A
            // freshly built key therefore matches a stored one with the same story and chapter.
            return Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Story.playedStoryChapters.Contains(
                new PlayerSessionDAO.PlayedStoryAudioFileDAO
                    {
                        story = Story,
                        chapter = chapter
                    });
        }

        public AudioClip GetChapterAudio(StoryChapter chapter)
        {
            switch (chapter)
            {
                case StoryChapter.ThePerson:
                    return ThePerson;
                case StoryChapter.TheHeartOfTheStory:
                    return TheHeartOfTheStory;
                case StoryChapter.TheChallenge:
                    return TheChallenge;
                case StoryChapter.Helpers:
                    return Helpers;
                case StoryChapter.SpecialObject:
                    return SpecialObject;
                case StoryChapter.TheLesson:
                    return TheLesson;
                case StoryChapter.Unsaid:
                    return Unsaid;
                // Any StoryChapter value without a case here returns null rather than a clip.
                default:
                    return null;
            }
        }
    }
}
