/*
 * Makes the attached Button close uiToClose, through its EscapeToBack.Back when present or by
 * destroying the object otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using I2.Loc;
using Library.Localization;

namespace Library.UI
{
    public class BackButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject uiToClose;

        private Button button;

        private void Awake() {
            button = GetComponent<Button>();

            button.onClick.AddListener(Close);
        }
        private void Close()
        {
            var escapeToBack = uiToClose.GetComponent<EscapeToBack>();
            // Falls back to destroying the object when it has no EscapeToBack component.
            if (escapeToBack == null)
            {
                Destroy(uiToClose);
                return;
            }
            escapeToBack.Back();
        }

        private void Update() {
            
        }
    }
}
