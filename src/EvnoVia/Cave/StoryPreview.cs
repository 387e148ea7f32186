/*
 * Sets up a story list entry with the name, quoted hook and picture, plus three badges computed
 * from data. The new badge shows while any chapter is unplayed, the favourite badge comes from the
 * session set, and the warning icon shows when any chapter is flagged.
 */
namespace EvnoVia.Cave
{
    using System.Linq;

    using UnityEngine;
    using UnityEngine.UI;

    public class StoryPreview : MonoBehaviour
    {
        #region Inspector Properties

        [SerializeField]
        public GameObject _New;
        [SerializeField]
        public GameObject _Favourite;
        [SerializeField]
        public GameObject _WarningIcon;
        [SerializeField]
        public Text _NameText;
        [SerializeField]
        public Text _HookText;
        [SerializeField]
        public Image _Picture;

        #endregion


        #region Public Properties

        public string Story { get; private set; }

        #endregion

        public void Init(StoryResources story)
        {
            Story = story.Story;

            var storyChapters = (StoryChapter[]) System.Enum.GetValues(typeof(StoryChapter));
            // Checks every StoryChapter value. If even one chapter is missing from
            // playedStoryChapters, the badge shows; it hides only once all are recorded.
            _New.SetActive(storyChapters.Any(F => !story.IsChapterPlayed(F)));

            var favourited = Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Story.favouriteStories.Contains(story.Story);
            _Favourite.SetActive(favourited);

            var storyDetails = Singleton<ApplicationManager>.Instance.StoryDAO.Stories[story.Story];
            _NameText.text = storyDetails.name;
            _HookText.text = "\"" + storyDetails.hook + "\"";
            _Picture.sprite = story.Picture;
            // Entries set to false count as no warning, and an empty dictionary hides the icon.
            _WarningIcon.SetActive(storyDetails.chapterWarnings.Any(CW => CW.Value));
        }
    }
}
