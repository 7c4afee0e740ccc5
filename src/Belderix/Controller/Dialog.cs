using System;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Controller
{
    /// <summary>
    /// In-game pop-up with a title, message, optional icon and up to two buttons. Yes raises
    /// YesButton and leaves the pop-up open for its handler to close; No closes it, then raises
    /// NoButton. A pop-up without buttons closes itself after 2 s.
    /// </summary>
    public class Dialog : MonoBehaviour
    {
        public static Dialog Instance;

        public static event Action YesButton;
        public static event Action NoButton;

        [SerializeField]
        private GameObject popup;

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text messageText;

        [SerializeField]
        private Image iconImage;

        [SerializeField]
        private Button yesButton;

        [SerializeField]
        private Button noButton;

        private void Awake()
        {
            Instance = this;
            // The handlers belong to this scene; those of the scene before are gone with it.
            YesButton = null;
            NoButton = null;
            yesButton.onClick.AddListener(() => { OnYesButtonClick(); });
            noButton.onClick.AddListener(() => { OnNoButtonClick(); });
        }

        public GameObject getActivePopup()
        {
            return popup;
        }

        /// <summary>
        /// A null button text hides that button; the icon shows only when isIcon is set and a
        /// sprite is given.
        /// </summary>
        public void Show(string title, string yesText, string noText, string message, Sprite icon, bool isIcon)
        {
            // A pending close belongs to the previous pop-up.
            CancelInvoke("Close");

            titleText.text = title;
            messageText.text = message;
            SetButton(yesButton, yesText);
            SetButton(noButton, noText);
            iconImage.sprite = icon;
            iconImage.gameObject.SetActive(isIcon && icon != null);
            popup.SetActive(true);

            if (yesText == null && noText == null)
            {
                Invoke("Close", 2f);
            }
        }

        private void SetButton(Button button, string label)
        {
            button.GetComponentInChildren<Text>().text = label;
            button.gameObject.SetActive(label != null);
        }

        private void Close()
        {
            popup.SetActive(false);
        }

        private void OnYesButtonClick()
        {
            YesButton?.Invoke();
        }

        private void OnNoButtonClick()
        {
            Close();
            NoButton?.Invoke();
        }
    }
}
