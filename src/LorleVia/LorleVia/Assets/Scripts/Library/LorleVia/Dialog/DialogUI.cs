/*
 * Plays a queue of DialogScreens. Each ProgressUI call shows the front screen's portraits,
 * background and speaker name, starts typing its localized text, then removes that screen. A
 * request while text is still typing completes the text instead of advancing. An empty queue
 * destroys the UI and calls onDone. The next button or Return drives progress, and a static count
 * of live blocking instances backs DialogActive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Library.Localization;
using System;

namespace Dialog
{
    public class DialogUI : MonoBehaviour
    {
        [SerializeField]
        private List<Image> characterPortraits;
        [SerializeField]
        private float charactersPerSecond;
        [SerializeField]
        private Transform nameParent;
        [SerializeField]
        private Text nameField;
        [SerializeField]
        private Text dialogField;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private bool disableNextButton;
        public bool DisableNextButton
        {
            get { return disableNextButton; }
            set { disableNextButton = value; }
        }
        IEnumerator routine;
        [SerializeField]
        private Cutscene defaultCutscene;
        [SerializeField]
        private Image backGroundImage;
        [SerializeField]
        private bool isBlockingDialogUI = true;
        private List<DialogScreen> dialogScreens;
        Action onDone;
        /// <summary>
        /// Blocking instances raise this count in Awake and lower it in OnDestroy, so it counts the
        /// blocking dialogs that are alive.
        /// </summary>
        static int dialogUIs = 0;

        private void Awake() {
            nextButton.onClick.AddListener(ProgressUI);
            if (isBlockingDialogUI)
                dialogUIs += 1;
            // Hides the button's parent, and Update also ignores Return while this flag is set.
            if(disableNextButton)
            {
                nextButton.transform.parent.gameObject.SetActive(false);
            }

            if(defaultCutscene != null)
            {
                // Instantiate clones the asset's data, so ProgressUI empties the copy's list and
                // not the asset's own list.
                SetUI(Instantiate(defaultCutscene).DialogScreens, End);
            }
        }

        void End()
        {
            Destroy(gameObject);
        }

        private void OnDestroy() {
            if (isBlockingDialogUI)
                dialogUIs -= 1;
        }

        public static bool DialogActive() {
            return dialogUIs > 0;
        }

        /// <summary>
        /// The list is kept by reference and emptied from the front as screens show, so the
        /// caller's list shrinks too.
        /// </summary>
        public void SetUI(List<DialogScreen> dialogScreens, Action onDone)
        {
            this.onDone = onDone;
            this.dialogScreens = dialogScreens;
            ProgressUI();
        }
        void ProgressUI()
        {
            // FinishDialog returns true only if typing still had steps. In that case this press
            // reveals the full text, and otherwise it advances.
            if(routine != null && FinishDialog())
            {
                return;
            }

            if (dialogScreens.Count == 0)
            {
                // Destroy takes effect at the end of the frame, so onDone still runs on a live
                // object.
                Destroy(gameObject);
                if (onDone != null)
                    onDone();
                return;
            }

            // The index carries over between loops. The first loop fills slots from the screen's
            // four-entry array, and the second hides leftover slots, so with five Images slot 4 is
            // hidden. There must be at least as many Images as array entries.
            int i = 0;
            for(; i < dialogScreens[0].characterPortraits.Length; i++)
            {
                characterPortraits[i].sprite = dialogScreens[0].characterPortraits[i];
                if(characterPortraits[i].sprite == null)
                {
                    characterPortraits[i].gameObject.SetActive(false);
                }
                else
                {
                    characterPortraits[i].gameObject.SetActive(true);
                }
            }
            for(; i < characterPortraits.Count; i++)
            {
                characterPortraits[i].gameObject.SetActive(false);
            }

            backGroundImage.sprite = dialogScreens[0].backGroundImage;
            if(backGroundImage.sprite == null)
            {
                backGroundImage.gameObject.SetActive(false);
            }
            else
            {
                backGroundImage.gameObject.SetActive(true);
            }

            if(dialogScreens[0].characterNameKey != "")
            {
                nameField.GetComponent<Localize>().Term = dialogScreens[0].characterNameKey;
                nameParent.gameObject.SetActive(true);
            }
            else
            {
                nameParent.gameObject.SetActive(false);
            }
            // The coroutine and FinishDialog advance this same enumerator, so once FinishDialog
            // drains it, the coroutine has nothing left to run.
            routine = TextOverTimeRoutine.Routine(dialogScreens[0].textKey, dialogField, charactersPerSecond);
            StartCoroutine(routine);
            // The screen is dropped after display, so the next call shows the following screen.
            dialogScreens.RemoveAt(0);
        }

        private void Update() {
            if(Input.GetKeyDown(KeyCode.Return) && !disableNextButton)
            {
                ProgressUI();
            }
        }

        /// <summary>
        /// Each step reveals more text, so running until MoveNext returns false leaves the whole
        /// line shown. The return value reports whether any step was left.
        /// </summary>
        bool FinishDialog()
        {
            bool skipped = false;
            while (routine.MoveNext())
            { skipped = true; }
            routine = null;
            return skipped;
        }
    }

    public static class TextOverTimeRoutine
    {
        /// <summary>
        /// Localizes the term into the field, then reveals a growing prefix. At 20 characters per
        /// second and 0.05-second frames, one character appears per frame. The do-while runs at
        /// least one frame, even for empty text.
        /// </summary>
        public static IEnumerator Routine(string textKey, Text textField, float charactersPerSecond)
        {
            textField.GetComponent<Localize>().Term = textKey;
            string translatedText = textField.text;

            float timer = 0;
            do
            {
                timer += Time.deltaTime * charactersPerSecond;
                // The clamp keeps Substring within bounds once the timer overshoots, and the cast
                // rounds the count down.
                textField.text = translatedText.Substring(0, (int)Mathf.Min(timer, translatedText.Length));
                yield return null;
            } while (timer < translatedText.Length);
            yield break;
        }
    }
}
