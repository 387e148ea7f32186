/*
 * Shows the story's conversations. A line shows its speaker, the speaker's portrait and the text
 * through FormatMasterText, with a Continue button, or with an input field and a submit button when
 * the line asks for input. A block of replies shows one button per reply (a fixed set of buttons;
 * the rest are hidden). The buttons answer the StoryManager with Continue, PlayerResponse then
 * Continue, or UserInput. The panel hides on each answer until the story raises the next line or
 * replies (so it stays hidden while a LoadLevel action loads a scene) and when the conversation
 * ends. It is kept across scenes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
    public class ConversationPanel : MonoBehaviour
    {
        [SerializeField] public GameObject _Root;
        [SerializeField] public Text _NameText;
        [SerializeField] public Image _PortraitImage;
        [SerializeField] public Text _LineText;
        [SerializeField] public Button _ContinueButton;
        [SerializeField] public InputField _InputField;
        [SerializeField] public Button _SubmitButton;
        [SerializeField] public Button[] _ResponseButtons;
        [SerializeField] public List<CharacterPortrait> _Portraits = new List<CharacterPortrait>();

        public void OnContinue()
        {
            Messenger.Invoke("OnUiButtonClicked");
            Hide();
            StoryManager.Instance.Continue();
        }

        public void OnSubmitInput()
        {
            Messenger.Invoke("OnUiButtonClicked");
            Hide();
            StoryManager.Instance.UserInput(_InputField.text);
        }

        public void OnResponse(int response)
        {
            Messenger.Invoke("OnUiButtonClicked");
            Hide();
            StoryManager.Instance.PlayerResponse(response);
            StoryManager.Instance.Continue();
        }

        void Awake()
        {
            DontDestroyOnLoad(transform.root.gameObject);
        }

        void Start()
        {
            _Root.SetActive(false);
            StoryManager.Instance.OnConversationLine += ShowLine;
            StoryManager.Instance.OnConversationResponses += ShowResponses;
            StoryManager.Instance.OnConversationEnd += Hide;
        }

        void OnDestroy()
        {
            if (StoryManager.Instance)
            {
                StoryManager.Instance.OnConversationLine -= ShowLine;
                StoryManager.Instance.OnConversationResponses -= ShowResponses;
                StoryManager.Instance.OnConversationEnd -= Hide;
            }
        }

        void ShowLine(ConversationLine line)
        {
            _Root.SetActive(true);
            _NameText.text = line.Character;
            _PortraitImage.sprite = _Portraits.FirstOrDefault(P => string.Equals(P.Name, line.Character, StringComparison.OrdinalIgnoreCase)).Portrait;
            _LineText.text = FormatText(line);
            _ContinueButton.gameObject.SetActive(!line.RequiresUserInput);
            _InputField.gameObject.SetActive(line.RequiresUserInput);
            _SubmitButton.gameObject.SetActive(line.RequiresUserInput);
            _InputField.text = string.Empty;
            SetResponses(new ConversationLine[0]);
        }

        void ShowResponses(IEnumerable<ConversationLine> responses)
        {
            _Root.SetActive(true);
            _ContinueButton.gameObject.SetActive(false);
            _InputField.gameObject.SetActive(false);
            _SubmitButton.gameObject.SetActive(false);
            SetResponses(responses.ToList());
        }

        void SetResponses(IList<ConversationLine> responses)
        {
            for (var i = 0; i < _ResponseButtons.Length; i++)
            {
                _ResponseButtons[i].gameObject.SetActive(i < responses.Count);
                if (i < responses.Count)
                {
                    _ResponseButtons[i].GetComponentInChildren<Text>().text = FormatText(responses[i]);
                }
            }
        }

        void Hide()
        {
            _Root.SetActive(false);
        }

        string FormatText(ConversationLine line)
        {
            return string.IsNullOrEmpty(line.MasterText) ? string.Empty : StoryManager.Instance.FormatMasterText(line.MasterText);
        }
    }
}
