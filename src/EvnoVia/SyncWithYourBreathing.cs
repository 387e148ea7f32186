/*
 * Runs a breathing exercise in which the player holds a touch for an in-breath and releases it for
 * an out-breath. Even cycles are holds and odd cycles are releases. The first _TrainingCycleCount
 * cycles advance on a timer. Later cycles advance when the player switches state, and each switch
 * adapts the cycle length to the player's pace. At _AudioStartCycle a headphones warning appears.
 * Releasing dismisses it, and the next press starts the audio. When the audio ends, the clip is
 * recorded, an analytics event is sent, and XP is given at most once per calendar day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
	class SyncWithYourBreathing : MonoBehaviour
	{
		enum AudioState
		{
			NotStarted,
			StartingOnNextPress,
			Started,
			Ended
		}

		/// <summary>
		/// Index matches Cycle. The same prompt may appear for several cycles.
		/// </summary>
		[SerializeField] private List<CanvasGroup> _Prompts = new List<CanvasGroup>();
		[SerializeField] private CanvasGroup _HeadphonesPrompt;
		[SerializeField] private CanvasGroup _CompletePrompt;

		private List<CanvasGroup> _DistinctPrompts;
		
		[SerializeField] private float _InitialCycleLength = 2f;

		[SerializeField] private float _MinimumCycleLength = .5f;

		[SerializeField] private float _MaximumCycleLength = 10f;
		
		[SerializeField] private float _PromptFadeTime = .3f;

		[SerializeField] private int _TrainingCycleCount = 2;
		[SerializeField] private int _AudioStartCycle = 2;

		/// <summary>
		/// Weight given to the player's last cycle time when adapting CycleLength.
		/// </summary>
		[SerializeField] [Range(0f, 1f)] private float AdaptionRate = .5f;

		public static PlayerSessionDAO.PoolDAO DAO
		{
			get { return Singleton<ApplicationManager>.Instance.PlayerSessionDAO.Pool; }
		}

		public static int PlayedClipCount
		{
			get { return DAO.PlayedClips.Count; }
		}

		public int Cycle { get; private set; }

		public float CycleLength { get; private set; }

		public bool IsHoldCycle
		{
			// Cycle 0 is a hold, cycle 1 a release, and so on.
			get { return (Cycle & 1) == 0; }
		}

		public bool Training
		{
			get { return Cycle < _TrainingCycleCount; }
		}

		private Animator _Animator;

		private AudioSource _Audio;

		private bool _Held;

		private float _CycleTime;

		private float _StartAnimationTime;

		private AudioState _AudioState;


		public void Press()
		{
			_Held = true;

			// The audio starts only on the first press after the headphones warning has been
			// dismissed.
			if (_AudioState == AudioState.StartingOnNextPress)
			{
				_Audio.Play();
				_AudioState = AudioState.Started;

				var CustomData = new Dictionary<string, object>
				{
					{ "Clip", _Audio.clip.name }
				};
				UnityEngine.Analytics.Analytics.CustomEvent("Pool Exercise Started", CustomData);
			}
		}

		public void Release()
		{
			// While the warning is shown, releasing dismisses it and arms the audio. _Held stays
			// true, so the next UpdateInput call releases it again.
			if (HeadphonesWarningActive)
			{
				HeadphonesWarningActive = false;
				_AudioState = AudioState.StartingOnNextPress;
			}
			else
				_Held = false;
		}

		
		private void Awake()
		{
			// Duplicates are removed so that each CanvasGroup is faded only once per frame.
			_DistinctPrompts = _Prompts.Distinct().ToList();
			
			if (_HeadphonesPrompt)
				_DistinctPrompts.Add(_HeadphonesPrompt);

			if (_CompletePrompt)
				_DistinctPrompts.Add(_CompletePrompt);
			
			_Animator = GetComponent<Animator>();
			_Audio = GetComponent<AudioSource>();
		}
		
		
		/// <summary>
		/// Enabling the exercise object restarts it from cycle 0 and hides the XP bar until the
		/// exercise is complete.
		/// </summary>
		private void OnEnable()
		{
			_Held = false;
			Cycle = 0;
			CycleLength = _InitialCycleLength;
			_CycleTime = 0f;
			_StartAnimationTime = 0f;
			_AudioState = AudioState.NotStarted;
			_Animator.ResetTrigger ("Fully Held");
			_Animator.ResetTrigger ("Fully Released");

            Singleton<XpBar>.Instance.Hide();
		}

		
		private void Update()
		{
			UpdateInput();
			UpdatePromptCrossFade();

			if (_AudioState == AudioState.Started && !_Audio.isPlaying)
			{
				// Set to Ended first, so completion is handled only once.
				_AudioState = AudioState.Ended;
				HandleExerciseComplete();
			}
		}


		private float AnimationTime
		{
			get { return _Animator.GetFloat("Time"); }
			set { _Animator.SetFloat("Time", value); }
		}

		private bool HeadphonesWarningActive
		{
			get { return _Animator.GetBool("Headphones Warning"); }
			set { _Animator.SetBool("Headphones Warning", value); }
		}

		private CanvasGroup ActivePrompt
		{
			get
			{
				// Priority: the headphones warning, then the prompt for the current cycle, then
				// the completion prompt after the audio ends. Otherwise no prompt is shown.
				if (HeadphonesWarningActive)
					return _HeadphonesPrompt;

				if (Cycle >= 0 && Cycle < _Prompts.Count)
					return _Prompts[Cycle];

				if (_AudioState == AudioState.Ended)
					return _CompletePrompt;

				return null;
			}
		}
		
		
		private void UpdateInput()
		{
			if (TouchInput.GetStatus().State == TouchState.Ended || TouchInput.GetStatus().State == TouchState.None)
			{
				if (_Held)
					Release();
			}


			// True when the player's touch state matches what this cycle expects.
			var matchesCycle = _Held == IsHoldCycle;

			if (matchesCycle)
			{
				_CycleTime += Time.deltaTime;

				if (Training && _CycleTime >= CycleLength)
					NextCycle();
			}
			else if (Training || _CycleTime < _MinimumCycleLength)
				_CycleTime = Mathf.Max(_CycleTime - Time.deltaTime, 0f);
			else
			{
				// Cycles lasting _MaximumCycleLength or longer still advance but leave CycleLength
				// unchanged.
				if (_CycleTime < _MaximumCycleLength)
					AdaptCycleLength();

				NextCycle();
			}

			// Moves the animation from where the last cycle ended toward fully held (1) or fully
			// released (0). Mathf.Lerp clamps the fraction, so overruns after training stay at the
			// end value.
			AnimationTime = Mathf.Lerp(_StartAnimationTime, IsHoldCycle ? 1f : 0f, _CycleTime / CycleLength);
		}


		private void NextCycle()
		{
			if (IsHoldCycle)
				_Animator.SetTrigger("Fully Held");
			else
				_Animator.SetTrigger("Fully Released");
				
			Cycle++;
			_CycleTime = 0f;
			// The next cycle's animation starts from the current value, so there is no jump.
			_StartAnimationTime = AnimationTime;

			if (Cycle == _AudioStartCycle)
				HeadphonesWarningActive = true;
		}

		private void AdaptCycleLength()
		{
			// Example: a length of 2 s, a 3 s cycle and a rate of 0.5 give 2.5 s.
			CycleLength = Mathf.Lerp(CycleLength, _CycleTime, AdaptionRate);
		}

		private void UpdatePromptCrossFade()
		{
			foreach (var Prompt in _DistinctPrompts)
				UpdatePromptCrossFade(Prompt, Prompt == ActivePrompt ? 1f : 0f);
		}

		private void UpdatePromptCrossFade(CanvasGroup prompt, float target)
		{
			if (prompt.alpha < target)
				prompt.alpha = Mathf.Min(prompt.alpha + Time.deltaTime / _PromptFadeTime, target);
			else if (prompt.alpha > target)
				prompt.alpha = Mathf.Max(prompt.alpha - Time.deltaTime / _PromptFadeTime, target);
		}

		private void HandleExerciseComplete()
		{
			Singleton<XpBar>.Instance.Show();

			var Today = DateTime.Now;
			// XP is due if today's day of year is later than the last award's, or if the year
			// differs. For example, day 365 of one year followed by day 1 of the next passes the
			// year check.
			var HandOutXp = Today.DayOfYear > DAO.LastXpAward.DayOfYear || Today.Year != DAO.LastXpAward.Year;

			if (HandOutXp)
			{
				DAO.LastXpAward = DateTime.Now;
				
				var Corners = new Vector3[4];
				GetComponent<RectTransform>().GetWorldCorners(Corners);
				// The centre of the widget is halfway between its bottom-left and top-right world
				// corners.
				var WidgetCenter = (Vector2)Vector3.Lerp(Corners[0], Corners[2], .5f);
				Singleton<XpRewardFactory>.Instance.Create(Singleton<ApplicationManager>.Instance.GameConfigDAO.Xp.Rewards.poolExercise, WidgetCenter);
			}
			
			// Pool.Game counts these clips to unlock the SOS crystal.
			DAO.PlayedClips.Add(_Audio.clip.name);

			var CustomData = new Dictionary<string, object>
			{
				{ "Clip", _Audio.clip.name }
			};
			UnityEngine.Analytics.Analytics.CustomEvent("Pool Exercise Completed", CustomData);
		}
	}
}
