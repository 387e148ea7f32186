/*
 * Fills a story detail panel from the parsed story text, the story's picture and the player's
 * favourites, and hands the story and this object's AudioSource to every StoryAudioPlayer under
 * _PlayersParent. Init must run first, because it sets _Story. ToggleFavourite and
 * UpdateFavouriteButtons use _Story as the key into the session's favouriteStories set, so the two
 * favourite buttons always mirror that set.
 */
namespace EvnoVia.Cave
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The required AudioSource is the single source that Init shares among all child
    /// StoryAudioPlayer components, so they all play through one output.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class StoryDetails : MonoBehaviour
    {
        #region Inspector Properties

        [SerializeField]
        public GameObject _FavouriteOnButton;
        [SerializeField]
        public GameObject _FavouriteOffButton;
        [SerializeField]
        public Text _NameText;
        [SerializeField]
        public Text _AgeText;
        [SerializeField]
        public Text _SuperpowerText;
        [SerializeField]
        public Text _PersonText;
        [SerializeField]
        public Text _ItemText;
        [SerializeField]
        public Text _HookText;
        [SerializeField]
        public Image _Picture;
        [SerializeField]
        public GameObject _PlayersParent;

        #endregion


        private string _Story;

        public void Init(StoryResources story)
        {
            _Story = story.Story;

            // story.Story must be a key loaded by StoryDAO.Parse; an unknown key makes the
            // dictionary indexer throw KeyNotFoundException before any text is set.
            var storyDetails = Singleton<ApplicationManager>.Instance.StoryDAO.Stories[story.Story];
            _NameText.text = storyDetails.name;
            _AgeText.text = "Age at loss: " + storyDetails.age;
            _SuperpowerText.text = "Superpower: " + storyDetails.superpower;
            _PersonText.text = "Loved one: " + storyDetails.person;
            _ItemText.text = "Object: " + storyDetails.item;
            _HookText.text = "\"" + storyDetails.hook + "\"";
            _Picture.sprite = story.Picture;

            var audioSource = GetComponent<AudioSource>();
            foreach (var storyAudioPlayer in _PlayersParent.GetComponentsInChildren<StoryAudioPlayer>())
            {
                storyAudioPlayer.Init(story, audioSource);
            }

            UpdateFavouriteButtons();
        }

        /// <summary>
        /// Adds the story if it is absent and removes it if present, so two calls restore the
        /// original state. Only the in-memory set changes here; it reaches player.dat when
        /// PlayerSessionDAO.Save runs.
        /// </summary>
        public void ToggleFavourite()
        {
            if (Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Story.favouriteStories.Contains(_Story))
            {
                Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Story.favouriteStories.Remove(_Story);
            }
            else
            {
                Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Story.favouriteStories.Add(_Story);
            }

            UpdateFavouriteButtons();
        }

        private void UpdateFavouriteButtons()
        {
            // Exactly one of the two buttons ends up active, chosen by the same Contains check
            // that ToggleFavourite uses.
            var bookmarked = Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Story.favouriteStories.Contains(_Story);
            _FavouriteOnButton.SetActive(bookmarked);
            _FavouriteOffButton.SetActive(!bookmarked);
        }
    }
}
