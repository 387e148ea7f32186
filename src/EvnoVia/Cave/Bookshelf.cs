/*
 * Builds a scrollable list of preview tiles for the player's unlocked stories, with favourites
 * first, and switches between that list and a details view. Each tile's button calls SelectStory,
 * which hides the list, fills the details view and may show a one-time content warning. Back goes
 * from details to the list and re-initialises the existing tiles in the current order, since
 * favourites may have changed. From the list, Back hides the panel. Every story's resources are
 * looked up in _Resources by story name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia.Cave
{
    public class Bookshelf : AnimatedPanel
    {
        [SerializeField]
        public StoryPreview _PreviewPrefab;

        [SerializeField]
        public ScrollRect _PreviewScroll;

        [SerializeField]
        public StoryDetails _Details;

        [SerializeField]
        public GameObject _WarningInfo;

        [SerializeField]
        public StoryResources[] _Resources;

        /// <summary>
        /// OrderByDescending on a bool puts favourites (true) before the rest, and LINQ's stable
        /// ordering keeps the stored order within each group. The sequence is re-evaluated every
        /// time it is read.
        /// </summary>
        public IEnumerable<string> UnlockedStories => ApplicationManager.Instance.PlayerSessionDAO.Story.unlockedStories.OrderByDescending(IsStoryFavourite);

        public void Back()
        {
            if (_Details.gameObject.activeSelf)
            {
                _PreviewScroll.gameObject.SetActive(true);
                _Details.gameObject.SetActive(false);
                UpdatePreviewContent();
            }
            else
            {
                base.Hide(false);
            }

            Messenger.Invoke("OnUiButtonClicked");
        }

        protected new void Awake()
        {
            base.Awake();
            CreatePreviewContent();
            _Details.gameObject.SetActive(false);
        }

        private void CreatePreviewContent()
        {
            foreach (string story in UnlockedStories)
            {
                StoryPreview preview = Instantiate(_PreviewPrefab, _PreviewScroll.content);
                // The listener reads preview.Story when the button is clicked, not when the tile
                // is created, so a tile that is re-initialised later selects whatever its Story
                // then reports.
                preview.GetComponent<Button>().onClick.AddListener(delegate
                {
                    SelectStory(preview.Story);
                });
                preview.Init(FindStoryResources(story));
            }
        }

        /// <summary>
        /// Reuses the tiles created in Awake, in child order, and re-initialises them from the
        /// freshly sorted list instead of creating new tiles.
        /// </summary>
        private void UpdatePreviewContent()
        {
            StoryPreview[] previews = _PreviewScroll.content.GetComponentsInChildren<StoryPreview>();

            int i = 0;

            foreach (string story in UnlockedStories)
            {
                previews[i++].Init(FindStoryResources(story));
            }
        }

        private void SelectStory(string story)
        {
            _PreviewScroll.gameObject.SetActive(false);

            _Details.Init(FindStoryResources(story));
            _Details.gameObject.SetActive(true);

            // The warning appears only when at least one chapter of this story is flagged true and
            // the session has never shown it. Setting the flag means it is shown once per session
            // data, across all stories.
            if (ApplicationManager.Instance.StoryDAO.Stories[story].chapterWarnings.Any((KeyValuePair<StoryChapter, bool> CW) => CW.Value) &&	!ApplicationManager.Instance.PlayerSessionDAO.Story.warningDisplayed)
            {
                _WarningInfo.SetActive(true);
                ApplicationManager.Instance.PlayerSessionDAO.Story.warningDisplayed = true;
            }

            Messenger.Invoke("OnUiPanelDisplayed");
        }

        private StoryResources FindStoryResources(string story)
        {
            // Single throws if no entry or more than one entry matches, so _Resources must hold
            // exactly one entry per unlocked story.
            return _Resources.Single((StoryResources R) => R.Story == story);
        }

        private bool IsStoryFavourite(string story)
        {
            return ApplicationManager.Instance.PlayerSessionDAO.Story.favouriteStories.Contains(story);
        }
    }
}
