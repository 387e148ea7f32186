/*
 * Drives one chapter's play/pause buttons, "new" badge, warning icon and seekable progress bar,
 * playing through the AudioSource handed to Init. Init must run before Update, since Update reads
 * _AudioSource and _Clip. Play lowers every source in _DuckList and remembers their volumes, and
 * they come back whenever the source stops (Pause, the clip's end) or this player is disabled.
 * Update moves the bar with playback and records the chapter as played once it passes 99%.
 * Whenever the source is not playing this player's clip, Update shows Play again, including when
 * the same source is given another clip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace EvnoVia.Cave
{
    public class StoryAudioPlayer : MonoBehaviour
    {
        [SerializeField]
        private GameObject _PlayButton;

        [SerializeField]
        private GameObject _PauseButton;

        [SerializeField]
        private GameObject _New;

        [SerializeField]
        private GameObject _WarningIcon;

        [SerializeField]
        private Slider _ProgressBar;

        [SerializeField]
        private StoryChapter _Chapter;

        [SerializeField]
        private List<AudioSource> _DuckList;

        [SerializeField, Range(0f, 1f)]
        private float _DuckingMultiplier = 0.1f;

        private string _Story;

        private AudioSource _AudioSource;

        private AudioClip _Clip;

        /// <summary>
        /// Set while Update writes the bar, so ProgressBarValueChanged can tell user drags from
        /// playback updates and does not seek on the latter.
        /// </summary>
        private bool _SuppressProgressBarEvent;

        /// <summary>
        /// Volumes of the _DuckList sources before ducking, index-matched to _DuckList. Shared by
        /// the chapters, so one started while another plays takes over the volumes it saved.
        /// </summary>
        private static List<float> _DuckedVolumes = new List<float>();

        public void Init(StoryResources story, AudioSource audioSource)
        {
            _Story = story.Story;

            _AudioSource = audioSource;

            _Clip = story.GetChapterAudio(_Chapter);

            _PlayButton.SetActive(true);

            _PauseButton.SetActive(false);

            _New.SetActive(!story.IsChapterPlayed(_Chapter));

            _ProgressBar.value = 0f;

            // The ContainsKey check avoids the indexer's KeyNotFoundException; the icon shows only
            // when this chapter has an entry that is true.
            _WarningIcon.SetActive(ApplicationManager.Instance.StoryDAO.Stories[_Story].chapterWarnings.ContainsKey(_Chapter) && ApplicationManager.Instance.StoryDAO.Stories[_Story].chapterWarnings[_Chapter]);
        }

        public void Play()
        {
            StoryManager.DAO.variables["$HasPlayedAnyStory"] = "1";

            _PlayButton.SetActive(false);

            _PauseButton.SetActive(true);

            DuckAudio();

            _AudioSource.clip = _Clip;

            // Pause stops rather than pauses, so playback resumes from the bar position: a bar at
            // 0.5 on a 120 s clip starts at 60 s. At 0.99 or more, playback restarts from the
            // beginning.
            if (_ProgressBar.value < 0.99f)
            {
                _AudioSource.time = _ProgressBar.value * _Clip.length;
            }
            else
            {
                _AudioSource.time = 0f;
            }

            _AudioSource.Play();

            Analytics.CustomEvent("Cave Chapter Played", new Dictionary<string, object>
            {
                {
                    "Story",
                    _Story
                },

                {
                    "Chapter",
                    _Chapter
                }
            });
        }

        public void Pause()
        {
            _PlayButton.SetActive(true);

            _PauseButton.SetActive(false);

            RestoreDuckedAudio();

            _AudioSource.Stop();
        }

        /// <summary>
        /// The visible button stands for the state: if Play is showing, nothing is playing.
        /// </summary>
        public void TogglePlayback()
        {
            if (_PlayButton.activeSelf)
            {
                Play();
            }
            else
            {
                Pause();
            }
        }

        private void Awake()
        {
            _ProgressBar.onValueChanged.AddListener(ProgressBarValueChanged);
        }

        private void Update()
        {
            if (_AudioSource.clip == _Clip && _AudioSource.isPlaying)
            {
                _SuppressProgressBarEvent = true;

                // The bar holds time divided by length: 30 s into a 120 s clip gives 0.25.
                _ProgressBar.value = _AudioSource.time / _Clip.length;

                _SuppressProgressBarEvent = false;

                // _New doubles as the "not yet recorded" flag. Init sets it only for unplayed
                // chapters, so the completion record and analytics event fire at most once per
                // Init.
                if (_ProgressBar.value > 0.99f && _New.activeSelf)
                {
                    _New.SetActive(false);

                    ApplicationManager.Instance.PlayerSessionDAO.Story.playedStoryChapters.Add(new PlayerSessionDAO.PlayedStoryAudioFileDAO
                    {
                        story = _Story,

                        chapter = _Chapter
                    });

                    Analytics.CustomEvent("Cave Chapter Completed", new Dictionary<string, object>
                    {
                        {
                            "Story",
                            _Story
                        },

                        {
                            "Chapter",
                            _Chapter
                        }
                    });
                }
            }
            else
            {
                _PlayButton.SetActive(true);

                _PauseButton.SetActive(false);

                if (!_AudioSource.isPlaying)
                {
                    RestoreDuckedAudio();
                }
            }
        }

        private void OnDisable()
        {
            RestoreDuckedAudio();
        }

        private void DuckAudio()
        {
            RestoreDuckedAudio();

            foreach (AudioSource audioSource in _DuckList)
            {
                _DuckedVolumes.Add(audioSource.volume);

                // A volume of 0.8 with the default multiplier of 0.1 becomes 0.08.
                audioSource.volume *= _DuckingMultiplier;
            }
        }

        private void RestoreDuckedAudio()
        {
            for (int i = 0; i < _DuckedVolumes.Count; ++i)
            {
                _DuckList[i].volume = _DuckedVolumes[i];
            }

            _DuckedVolumes.Clear();
        }

        /// <summary>
        /// Seeks only when the change came from the user while this clip is playing. While paused,
        /// the new value is kept, and Play uses it as the start position.
        /// </summary>
        private void ProgressBarValueChanged(float value)
        {
            if (!_SuppressProgressBarEvent && _AudioSource.clip == _Clip && _AudioSource.isPlaying)
            {
                _AudioSource.time = _ProgressBar.value * _Clip.length;
            }
        }
    }
}
