/*
 * A yes/no popup with localized text. SetUI adds the caller's callbacks and, after each one, a
 * handler that destroys the popup. Pressing either button runs that button's callback and then
 * closes the popup. The buttons are hooked up in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Library.UI
{
    public class ConfirmationPopup : MonoBehaviour
    {
        [SerializeField]
        private Text textField;
        [SerializeField]
        private Button yesButton;
        [SerializeField]
        private Button noButton;

        private System.Action yesEvents;
        private System.Action noEvents;

        public System.Action YesEvents { get => yesEvents; set => yesEvents = value; }
        public System.Action NoEvents { get => noEvents; set => noEvents = value; }

        private void Start()
        {
            yesButton.onClick.AddListener(Yes);
            noButton.onClick.AddListener(No);
        }

        public void SetUI(string text, System.Action onYes, System.Action onNo)
        {
            // The text is used as a localization term, not shown as it is.
            textField.GetComponent<Localize>().Term = text;
            YesEvents += onYes;
            // Added after onYes, so the callback runs before the popup is destroyed.
            YesEvents += DestroyObject;
            NoEvents += onNo;
            NoEvents += DestroyObject;
        }

        private void Yes()
        {
            YesEvents?.Invoke();
        }

        private void No()
        {
            NoEvents?.Invoke();
        }

        private void DestroyObject()
        {
            Destroy(gameObject);
        }
    }
}
