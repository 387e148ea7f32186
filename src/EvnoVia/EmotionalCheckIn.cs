/*
 * Runs a multi-step emotional check-in dialog and decides when to offer it. NextPhase moves Phase
 * through NotStarted, Welcome, ChooseWords, OkaynessSlider and Summary and back again, switching
 * panels and buttons at each step; Hide jumps back to NotStarted without saving. SetWordCategory
 * fills the word toggles with one category's words, and SelectWord adds or removes words in
 * _Result, while the okayness toggles set _Result.Okayness. Finishing the summary stores _Result
 * in the session history, sends an analytics event, awards XP and starts a story conversation.
 * Start wires the toggle listeners and launches the coroutine that decides whether to start the
 * check-in conversation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace EvnoVia
{
	public class EmotionalCheckIn : Singleton<EmotionalCheckIn>
	{
		#region Fields
		/// <summary>
		/// Each entry's Name is the key into EmotionsDAO.EmotionWords, and its list position is the
		/// category index used by SetWordCategory, SetBackground and _MostRecentCategory. The first
		/// entry's toggle group is the one whose allowSwitchOff is changed between steps.
		/// </summary>
		[SerializeField] private List<Category> _Categories;
		[SerializeField] private AnimatedPanel _MainPanel;
		[SerializeField] private Image _Background;
		[SerializeField] private CanvasGroup _WelcomePanel;
		/// <summary>
		/// A fixed pool of word toggles that is reused for every category; SetWordCategory hides
		/// the toggles past the category's word count.
		/// </summary>
		[SerializeField] private Transform _WordToggles;
		[SerializeField] private GameObject _WordsHint;
		[SerializeField] private GameObject _OkaynessPanel;
		/// <summary>
		/// Child order matters, because a toggle's index becomes the okayness value, from 0 for the
		/// first child to 1 for the last.
		/// </summary>
		[SerializeField] private Transform _OkaynessToggles;
		[SerializeField] private GameObject _SummaryPanel;
		[SerializeField] private Graphic _SummaryImage;
		[SerializeField] private Button _CancelButton;
		[SerializeField] private Button _ContinueButton;
		[SerializeField] private Button _FinishButton;
		[SerializeField] private RectTransform _XpAwardElement;
		[SerializeField] private float _WelcomeFadeTime = 0.5f		;
		[SerializeField] private float _BackgroundFadeTime = 1;

		[Serializable]
		private struct Category
		{
			public string Name;
			public Toggle Toggle;
			public Graphic Icon;
			public Graphic Background;
		}

		/// <summary>
		/// The okayness toggle that was on at Start; it is turned on again each time the okayness
		/// step opens.
		/// </summary>
		private Toggle _DefaultOkaynessToggle;
		private EmotionalCheckInResult _Result;
		/// <summary>
		/// Index into _Categories of the last word that was turned on. A value of -1 means none,
		/// which SetBackground treats as fading every background out.
		/// </summary>
		private int _MostRecentCategory = -1;
		#endregion

		#region Properties

		public static PlayerSessionDAO.EmotionalCheckInDAO DAO
		{
			get
			{
				return Singleton<ApplicationManager>.Instance.PlayerSessionDAO.EmotionalCheckIn;
			}
		}

		public EmotionalCheckInPhase Phase
		{
			get;
			private set;
		}
		#endregion
		#region Public methods
		/// <summary>
		/// Starts the dialog only from NotStarted; calls made during a running check-in are
		/// ignored.
		/// </summary>
		public void Show()
		{
			if (Phase == EmotionalCheckInPhase.NotStarted)
			{
				NextPhase();
			}
		}

		/// <summary>
		/// Abandons the check-in: _Result is dropped without saving or awarding XP, and the stopped
		/// conversation is started.
		/// </summary>
		public void Hide()
		{
			if (Phase != EmotionalCheckInPhase.NotStarted)
			{
				// Closes the check-in dialog
				// no matter what phase we are in
				Phase = EmotionalCheckInPhase.NotStarted;
				_MainPanel.Hide(true);
				Singleton<StoryManager>.Instance.StartConversation("Emotional Check-in Stopped");
			}
		}

		/// <summary>
		/// Each call advances exactly one step; the Summary case closes the dialog and records the
		/// result.
		/// </summary>
		public void NextPhase()
		{
			switch (Phase)
			{
				// Not started => Welcome
				case EmotionalCheckInPhase.NotStarted:
					Phase = EmotionalCheckInPhase.Welcome;
					_Result = new EmotionalCheckInResult();
					_MainPanel.gameObject.SetActive(true);
					_MainPanel.Show();
					_WordToggles.gameObject.SetActive(false);
					_WordsHint.SetActive(false);
					_OkaynessPanel.SetActive(false);
					_OkaynessToggles.gameObject.SetActive(false);
					_SummaryPanel.SetActive(false);
					_SummaryImage.CrossFadeAlpha(0, 0, true);
					_ContinueButton.gameObject.SetActive(false);
					_CancelButton.gameObject.SetActive(false);
					_FinishButton.gameObject.SetActive(false);
					// The check-in time is stamped as soon as the dialog opens, so the new-day
					// test in CoCheckRequiresCheckin counts from this moment.
					DAO.lastCheckIn = DateTime.Now;
					InitWelcome();
					Messenger.Invoke("OnUiPanelDisplayed");
					break;

				// Welcome => Choose words
				case EmotionalCheckInPhase.Welcome:
					Phase = EmotionalCheckInPhase.ChooseWords;
					// From here the welcome panel stops catching input, and Update fades its alpha
					// out over _WelcomeFadeTime.
					_WelcomePanel.blocksRaycasts = false;
					_WelcomePanel.interactable = false;
					_ContinueButton.gameObject.SetActive(true);
					_CancelButton.gameObject.SetActive(true);
					InitChooseWords();
					Messenger.Invoke("OnUiButtonClicked");
					break;

				// Pick word => Okayness slider
				case EmotionalCheckInPhase.ChooseWords:
					Phase = EmotionalCheckInPhase.OkaynessSlider;
					SetBackground(-1);
					_WordToggles.gameObject.SetActive(false);
					_OkaynessPanel.SetActive(true);
					_OkaynessToggles.gameObject.SetActive(true);
					_CancelButton.gameObject.SetActive(false);
					InitOkayness();
					Messenger.Invoke("OnUiButtonClicked");
					break;

				// Okayness slider => Summary
				case EmotionalCheckInPhase.OkaynessSlider:
					Phase = EmotionalCheckInPhase.Summary;
					_OkaynessPanel.SetActive(false);
					_SummaryPanel.SetActive(true);
					_ContinueButton.gameObject.SetActive(false);
					_FinishButton.gameObject.SetActive(true);
					InitSummary();
					Messenger.Invoke("OnUiButtonClicked");
					break;

				// Summary => Not started
				case EmotionalCheckInPhase.Summary:
					Phase = EmotionalCheckInPhase.NotStarted;
					// The result is stored and the XP is awarded before the flag is set and the
					// completion conversation starts.
					SaveResults();
					AwardXp();
					_MainPanel.Hide(true);
					StoryManager.DAO.variables["$RecentEmotionalCheckIn"] = "1";
					Singleton<StoryManager>.Instance.StartConversation("Emotional Check-in Complete");
					Messenger.Invoke("OnUiButtonClicked");
					break;
			}
		}

		/// <summary>
		/// Shows the words of the category at this index and restores each toggle's checked state
		/// from the words already chosen, so switching categories keeps earlier picks. Calls
		/// outside ChooseWords are ignored. For example, with 5 words and 8 toggles, toggles 5 to 7
		/// are hidden.
		/// </summary>
		public void SetWordCategory(int category)
		{
			if (Phase != EmotionalCheckInPhase.ChooseWords)
			{
				return;
			}

			SetBackground(category);
			_WordToggles.gameObject.SetActive(true);
			_WordsHint.SetActive(false);
			var words = Singleton<ApplicationManager>.Instance.EmotionsDAO.EmotionWords[_Categories[category].Name];
			for (int i = 0; i < _WordToggles.childCount; i++)
			{
				var toggle = _WordToggles.GetChild(i).GetComponent<Toggle>();
				if (words.Length > i)
				{
                    toggle.gameObject.SetActive(true);
					toggle.GetComponentInChildren<Text>().text = words[i];
					toggle.isOn = _Result.Words.Contains(words[i]);
					UpdateWordToggle(toggle);
				}
                else
				{
                    toggle.gameObject.SetActive(false);
				}
			}
		}
		#endregion
		#region Private methods
		private void Start()
		{
			for (int i = 0; i < _WordToggles.childCount; i++)
			{
				var toggle = _WordToggles.GetChild(i).GetComponent<Toggle>();
				// toggle is declared inside the loop body, so each listener captures its own
				// toggle.
				toggle.onValueChanged.AddListener(_ => SelectWord(toggle));
			}

			for (int i = 0; i < _OkaynessToggles.childCount; i++)
			{
				var toggle = _OkaynessToggles.GetChild(i).GetComponent<Toggle>();
				// The index is copied because the for variable i is shared by all iterations;
				// capturing i directly would give every listener the final count.
				int ToggleIndex = i;
				toggle.onValueChanged.AddListener(_ => UpdateOkayness(ToggleIndex));
				if (toggle.isOn)
				{
					_DefaultOkaynessToggle = toggle;
				}
			}

			// Reset on every start; it becomes "1" only when a check-in completes.
			StoryManager.DAO.variables["$RecentEmotionalCheckIn"] = "0";
			StartCoroutine(CoCheckRequiresCheckin());
		}
		
		private void Update()
		{
			// Fades the welcome panel once Phase leaves Welcome. With _WelcomeFadeTime at 0.5,
			// alpha drops by 2 per second, so it reaches 0 in half a second.
			if (Phase != EmotionalCheckInPhase.Welcome && _WelcomePanel.alpha > 0)
			{
				_WelcomePanel.alpha = Mathf.Max(0, _WelcomePanel.alpha - Time.deltaTime / _WelcomeFadeTime);
			}
		}

		private IEnumerator CoCheckRequiresCheckin()
		{
			// Delays the checks below by one frame.
			yield return null;
			
			// On a first run the timestamp is set to now, so IsNewDay is false unless a cheat
			// forces it.
			if (DAO.lastCheckIn == DateTime.MinValue)
			{
				DAO.lastCheckIn = DateTime.Now;
			}

			// A new day means a later day of the year or a different year. For example, a last day
			// of 120 and a current day of 121 gives true; the year test covers the move into a new
			// year, where the day number drops.
			var IsNewDay = (Cheats.ForceNewDay || DateTime.Now.DayOfYear > DAO.lastCheckIn.DayOfYear || DateTime.Now.Year != DAO.lastCheckIn.Year);

			bool beenGivenQuest = QuestManager.DAO.activeQuests.Any() || QuestManager.DAO.completedQuests.Any();
			//only do check-ins after the player is given their first quest, or new quests

			bool hasPlayedAStory = StoryManager.DAO.variables.TryGetValue("$HasPlayedAnyStory", out string hasPlayedAStoryStr) && hasPlayedAStoryStr == "1";

			//checking if the player has already been given their first emotional check-in
			bool hasEverCheckedIn = StoryManager.DAO.variables.TryGetValue("$HasSeenEmotionalCheckin", out string hasEverCheckedInStr) && hasEverCheckedInStr == "1";
			
			// The first check-in needs a played story and a quest but no earlier check-in. Later
			// check-ins need a new day and a quest. Either kind also needs the intro to be
			// complete.
			bool timeForFirstCheckin = hasPlayedAStory && beenGivenQuest && !hasEverCheckedIn;

			bool timeForNewDayCheckin = IsNewDay && beenGivenQuest;

			bool shouldCheckin = StoryManager.DAO.isIntroComplete && (timeForNewDayCheckin || timeForFirstCheckin);

			if (shouldCheckin)
			{
				if (IsNewDay)
				{
					// Records whether this check-in was triggered by a new day.
					StoryManager.DAO.variables["$EmotionalCheckinForNewDay"] = "1";
				}
				else
				{
					StoryManager.DAO.variables["$EmotionalCheckinForNewDay"] = "0";
				}
				// Stamping the time and the seen flag here stops the same check-in from being
				// offered again on a later start that day.
				DAO.lastCheckIn = DateTime.Now;
				StoryManager.DAO.variables["$HasSeenEmotionalCheckin"] = "1";
				Singleton<StoryManager>.Instance.StartConversation("Emotional Check-in");
			}
		}

		/// <summary>
		/// Cross-fades the background at this index to full alpha and all the others to zero. A
		/// value of -1, or any index out of range, fades every background out, and immediate skips
		/// the fade.
		/// </summary>
		private void SetBackground(int category, bool immediate = false)
		{
			for (int i = 0; i < _Categories.Count; i++)
			{
				_Categories[i].Background.CrossFadeAlpha(i == category ? 1 : 0, immediate ? 0 : _BackgroundFadeTime, true);
			}
		}

		/// <summary>
		/// Listener for every word toggle: it adds or removes the toggle's label text in
		/// _Result.Words, and Continue stays disabled while no word is chosen. Turning a word off
		/// leaves _MostRecentCategory unchanged.
		/// </summary>
		private void SelectWord(Toggle toggle)
		{
			var text = toggle.GetComponentInChildren<Text>();
			if (toggle.isOn)
			{
				_Result.Words.Add(text.text);
				_MostRecentCategory = FindWordCategory(text.text);
			}
			else
			{
				_Result.Words.Remove(text.text);
			}
			UpdateWordToggle(toggle);
			_ContinueButton.interactable = _Result.Words.Count > 0;
		}

		/// <summary>
		/// True when any word of the named category is among the chosen words.
		/// </summary>
		private bool IsCategorySelected(string category)
		{
			var Words = Singleton<ApplicationManager>.Instance.EmotionsDAO.EmotionWords[category];
			return Words.Any(W => _Result.Words.Contains(W));
		}

		/// <summary>
		/// Returns the index of the first category that lists the word, or -1 if none does.
		/// </summary>
		private int FindWordCategory(string word)
		{
			for (int i = 0; i < _Categories.Count; i++)
			{
				var Words = Singleton<ApplicationManager>.Instance.EmotionsDAO.EmotionWords[_Categories[i].Name];
				if (Words.Contains(word))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Chosen words dim to half alpha and the others return to full alpha, over 0.5 seconds.
		/// </summary>
		private void UpdateWordToggle(Toggle toggle)
		{
			toggle.GetComponent<Graphic>().CrossFadeAlpha(toggle.isOn ? 0.5f : 1, 0.5f, true);
		}

		private void InitWelcome()
		{
			_WelcomePanel.alpha = 1f;
			_WelcomePanel.blocksRaycasts = true;
			_WelcomePanel.interactable = true;
			SetBackground(-1, true);
			// Allowing switch-off lets every category toggle be turned off at the same time.
			_Categories[0].Toggle.group.allowSwitchOff = true;
			foreach (var Cat in _Categories)
			{
				Cat.Toggle.isOn = false;
				Cat.Toggle.interactable = false;
				Cat.Icon.CrossFadeAlpha(0, 0, true);
			}
		}
		
		private void InitChooseWords()
		{
			// From here the group keeps one category on once one has been chosen.
			_Categories[0].Toggle.group.allowSwitchOff = false;
			foreach (var Cat in _Categories)
			{
				Cat.Toggle.interactable = true;
				Cat.Icon.CrossFadeAlpha(1, 0.5f, true);
			}
            _WordsHint.SetActive(true);
			// Continue becomes enabled only after SelectWord records a word.
			_ContinueButton.interactable = false;
		}

		private void InitOkayness()
		{
			// Shows the background of the category of the last chosen word.
			SetBackground(_MostRecentCategory);
			_Categories[0].Toggle.group.allowSwitchOff = true;
			foreach (var Cat in _Categories)
			{
				Cat.Toggle.isOn = false;
				Cat.Toggle.interactable = false;
				// Icons stay visible only for categories with at least one chosen word.
				if (!IsCategorySelected(Cat.Name))
				{
					Cat.Icon.CrossFadeAlpha(0, _BackgroundFadeTime, true);
				}
			}

			// Starting from the default toggle, the loop refreshes every toggle's graphics and
			// sets _Result.Okayness from the toggle that is on.
			_DefaultOkaynessToggle.isOn = true;
			for (int i = 0; i < _OkaynessToggles.childCount; i++)
			{
				UpdateOkayness(i);
			}
		}

		private void UpdateOkayness(int toggleIndex, bool summaryMode = false)
		{
			var toggle = _OkaynessToggles.GetChild(toggleIndex).GetComponent<Toggle>();
			var handle = toggle.transform.GetChild(0).GetComponent<Image>();

			// Summary mode hides each toggle's background and shows the chosen handle at full
			// alpha and the others at 0.2; _Result is left unchanged.
			if (summaryMode)
			{
				toggle.targetGraphic.CrossFadeAlpha(0, _BackgroundFadeTime, true);
				handle.CrossFadeAlpha(toggle.isOn ? 1 : 0.2f, _BackgroundFadeTime, true);
			}
			else
			{
				toggle.targetGraphic.CrossFadeAlpha(toggle.isOn ? 0 : 1, 0.5f, true);
				handle.CrossFadeAlpha(toggle.isOn ? 1 : 0, 0.5f, true);
				if (toggle.isOn)
				{
					// Scales the index to the range 0 to 1; with 5 toggles, index 3 gives 3 / 4 =
					// 0.75.
					_Result.Okayness = toggleIndex / (float)(_OkaynessToggles.childCount - 1);
				}
			}
		}

		private void InitSummary()
		{
			SetBackground(-1);
			foreach (var Cat in _Categories)
			{
				Cat.Icon.CrossFadeAlpha(0, _BackgroundFadeTime, true);
			}
			for (int i = 0; i < _OkaynessToggles.childCount; i++)
			{
				UpdateOkayness(i, true);
			}
			_SummaryImage.CrossFadeAlpha(1f, _BackgroundFadeTime, true);
		}

		private void SaveResults()
		{
			// The words are sent to analytics as one comma-separated string, such as "calm,happy".
			DAO.checkInHistory.Add(_Result);
            var param = new Dictionary<string, object>()
            {
                { "Words", string.Join(",", _Result.Words.ToArray()) },
                { "Okayness", _Result.Okayness }
            };
			Analytics.CustomEvent("Emotional check-in", param);
		}

		private void AwardXp()
		{
			Vector3[] corners = new Vector3[4];
			_XpAwardElement.GetWorldCorners(corners);
			// GetWorldCorners fills the corners in the order bottom-left, top-left, top-right,
			// bottom-right. The point halfway between corners 0 and 2 is therefore the element's
			// centre, which is where the XP glyph is placed.
			Vector2 XpGlyphPos = Vector3.Lerp(corners[0], corners[2], 0.5f);
			Singleton<XpRewardFactory>.Instance.Create(
				Singleton<ApplicationManager>.Instance.GameConfigDAO.Xp.Rewards.emotionalCheckIn,
				screenPosition: XpGlyphPos);
		}
		#endregion
	}
}
