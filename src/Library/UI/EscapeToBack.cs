/*
 * Keeps a static stack of enabled back-able menus; only the topmost one reacts to the back keys,
 * and only while no text field is being typed in. Back runs an optional callback and then, at the
 * end of the frame, either destroys the menu or, if Hide is set, only deactivates it. Enabling a
 * menu moves it to the top of the stack, and disabling or destroying it removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Library.UI
{
    public class EscapeToBack : MonoBehaviour
    {
        [SerializeField]
        private KeyCode backingKey = KeyCode.Escape;
        [SerializeField]
        private List<KeyCode> additionalBackingKeys = new List<KeyCode>();

        /// <summary>
        /// Shared by all instances; the last entry is the menu on top.
        /// </summary>
        public static List<EscapeToBack> uis = new List<EscapeToBack>();
        public static GameObject newestUiObject {
            get
            {
                if(uis.Count == 0)
                {
                    return null;
                }
                return uis[uis.Count - 1].gameObject;
            }
        }

        private System.Action onEscape;
        [SerializeField]
        private bool hide;
        public System.Action OnEscape { get => onEscape; set => onEscape = value; }
        public bool Hide { get => hide; set => hide = value; }

        private void OnEnable()
        {
            // Removing first keeps a menu from appearing twice and moves a re-enabled menu to the
            // top.
            uis.Remove(this);
            uis.Add(this);
        }

        private void OnDisable()
        {
            uis.Remove(this);
        }

        private void Update()
        {
            bool isEscape = Input.GetKeyDown(backingKey);

            foreach(KeyCode key in additionalBackingKeys)
            {
                // Any one of the keys pressed this frame counts as back.
                isEscape |= Input.GetKeyDown(key);
            }

            if (isEscape && uis[uis.Count - 1] == this && !UserTextField.IsTyping)
            {
                Back();
            }
        }

        public void Back()
        {            
            if (OnEscape != null) OnEscape();

            DefaultEscape();
        }

        private void DefaultEscape()
        {
            // Closing waits for the end of the frame, so the menu stays on the stack until then.
            if (!Hide)
                StartCoroutine(WaitTillEnd(() => { Destroy(gameObject); }));
            else
            {
                // Removes the hidden menu from the stack, since it is not destroyed.
                StartCoroutine(WaitTillEnd(() => { gameObject.SetActive(false); OnDestroy(); }));
            }
        }

        private IEnumerator WaitTillEnd(System.Action action)
        {
            yield return new WaitForEndOfFrame();

            action();
        }

        private void OnDestroy()
        {
            uis.RemoveAll(u => u == this);
        }

        public static void BackMultipleMenus(int numberOfMenus)
        {
            for(int i = 0; i < numberOfMenus; i++)
            {
                if (uis.Count == 0)
                {
                    return;
                }
                uis[uis.Count - 1].Back();
                // Since Back only closes at the end of the frame, the top entry is removed here at
                // once so the next turn reaches the menu below; example: 2 closes the top two.
                uis.RemoveAt(uis.Count - 1);
            }
        }
    } 
}
