/*
 * Two ways to open a URL from the UI. TextLink shows a title and opens its stored URL when its
 * click handler runs. TextLinkButton is a Button that opens its own Url field when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvnoVia
{
    public class TextLink : MonoBehaviour
    {
        [SerializeField] public Text _titleText;

        /// <summary>
        /// Starts empty until Init sets it, and OnButton_Click passes it to Application.OpenURL
        /// without a check.
        /// </summary>
        private string m_url = string.Empty;

        public void Init(string title, string url)
        {
            _titleText.text = title;
            m_url = url;
        }

        public void OnButton_Click()
        {
            Application.OpenURL(m_url);
        }
    }

    /// <summary>
    /// Wires its own click listener in Awake, so no inspector setup is needed for it.
    /// </summary>
    public class TextLinkButton : Button
    {
        public string Url;

        public void OpenLink()
        {
            // A null or empty Url makes a click do nothing.
            if (!string.IsNullOrEmpty(Url))
            {
                Application.OpenURL(Url);
            }
        }

        override protected void Awake()
        {
            base.Awake();
            onClick.AddListener(OpenLink);
        }
    }
}
