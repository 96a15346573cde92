/*
 * A clickable that, when in range, builds a menu from the set actions and button names, with an
 * extra exit entry at the end. Both that entry and escape call ExitMenu, which destroys the menu.
 * The done callback is stored and invoked from OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Library;
using Library.UI;
using Overworld.UI;
using TMPro;
using UnityEngine.Events;

namespace Overworld.TopDownCharacterControls.Clickables
{
    public class CreateOverworldInteractableMenuOnClick : MonoBehaviour, IOverlworldClickable
    {
        [SerializeField] private float distance = 100000;

        [SerializeField]
        private GameObject menuPrefab;
        private GameObject menuInstance;
        private Action onDoneCallback;

        private List<UnityAction> actions = new List<UnityAction>();
        public List<UnityAction> Actions { get => actions; set => actions = value; }
        private List<string> buttonNames = new List<string>();
        public List<string> ButtonNames { get => buttonNames; set => buttonNames = value; }
        public bool Click(GameObject player, Action onDone)
        {
            if ((player.transform.position - transform.position).sqrMagnitude < distance * distance)
            {
                menuInstance = Instantiate(menuPrefab);
                // Copies are made so that adding the exit entry does not change Actions or
                // ButtonNames between clicks. The two lists are matched by index, and the exit
                // action and "menu.exit" land at the same last position.
                var menuActions = new List<UnityAction>();
                menuActions.AddRange(Actions);
                menuActions.Add(ExitMenu);
                var menuButtonNames = new List<string>();
                menuButtonNames.AddRange(ButtonNames);
                menuButtonNames.Add("menu.exit");
                menuInstance.GetComponent<OverworldInteractableMenu>().SetUI(menuActions, menuButtonNames);
                EscapeToBack escape = menuInstance.GetComponent<EscapeToBack>();
                escape.OnEscape += ExitMenu;
                onDoneCallback = onDone;
            }
            // After ExitMenu destroys the menu, Unity's null check makes this compare as null.
            return menuInstance != null;
        }

        private void ExitMenu()
        {
            Destroy(menuInstance);
        }

        /// <summary>
        /// OnDestroy runs when this component's own GameObject is destroyed. It then invokes the
        /// last stored callback, if there is one.
        /// </summary>
        private void OnDestroy()
        {
            onDoneCallback?.Invoke();
        }
    }
}
