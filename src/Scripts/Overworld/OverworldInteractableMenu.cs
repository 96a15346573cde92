/*
 * Builds a menu of localized buttons, each wired to one action.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Overworld.UI
{
    public class OverworldInteractableMenu : MonoBehaviour
    {
        [SerializeField]
        private Button buttonPrefab;
        [SerializeField]
        private Transform buttonParent;

        /// <summary>
        /// One button per action, labelled with the term of the same index
        /// </summary>
        public void SetUI(List<UnityAction> actions, List<string> buttonNames)
        {
            // Loops over actions.Count, so buttonNames needs at least that many entries; each call
            // adds buttons beside any already present.
            for (int i = 0; i < actions.Count; i++)
            {
                Button button = Instantiate(buttonPrefab, buttonParent);
                button.onClick.AddListener(actions[i]);
                // The button prefab needs a Localize component on itself or a child.
                button.GetComponentInChildren<Localize>().Term = buttonNames[i];
            }
        }
    }
}
