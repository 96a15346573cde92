/*
 * Runs a player unit's turn through a combat menu with four buttons: attack, skill, item and run.
 * Awake reads the four action objects as IUnitAction and adds a handler to each button delegate.
 * Each handler hides the menu and hands control to that action's PickTarget, passing Return as the
 * undo callback, which shows the menu again. StartTurn ends the turn at once for a dead unit.
 * Otherwise, on the first turn it builds the menu under the combat HUD and wires the clicks to the
 * delegates; on later turns it shows the existing menu again.
 */
using CombatSystem.UI;
using CombatSystem.Units.UnitComponents;
using Characters.Classes;
using Library.Localization;
using Synthesis;
using System;
using UnityEngine;

namespace CombatSystem.Units.PlayerLogic
{
    public class CreateMenuOnPlayerTurn : MonoBehaviour, IUnitTurnLogic
    {
        [SerializeField]
        private GameObject menuPrefab;
        private GameObject instance;

        /// <summary>
        /// Each delegate takes a callback that returns to the menu and an end-turn callback; the
        /// public setters let other components add or replace handlers.
        /// </summary>
        private Action<Action, Action<int>> onAttackButtonPress;
        private Action<Action, Action<int>> onSkillButtonPress;
        private Action<Action, Action<int>> onItemButtonPress;
        private Action<Action, Action<int>> onRunButtonPress;

        /// <summary>
        /// Unlike the other three actions, this field is not serialized, so it is set only through
        /// AttackAction. Because it is re-read on every press, it may be assigned after Awake.
        /// </summary>
        private UnityEngine.Object attackAction;
        [SerializeField]
        private UnityEngine.Object skillAction;
        [SerializeField]
        private UnityEngine.Object itemAction;
        [SerializeField]
        private UnityEngine.Object runAction;

        public Action<Action, Action<int>> OnAttackButtonPress { get => onAttackButtonPress; set => onAttackButtonPress = value; }
        public Action<Action, Action<int>> OnSkillButtonPress { get => onSkillButtonPress; set => onSkillButtonPress = value; }
        public Action<Action, Action<int>> OnItemButtonPress { get => onItemButtonPress; set => onItemButtonPress = value; }
        public Action<Action, Action<int>> OnRunButtonPress { get => onRunButtonPress; set => onRunButtonPress = value; }

        public UnityEngine.Object AttackAction { get => attackAction; set => attackAction = value; }
        public UnityEngine.Object SkillAction { get => skillAction; set => skillAction = value; }
        public UnityEngine.Object ItemAction { get => itemAction; set => itemAction = value; }
        public UnityEngine.Object RunAction { get => runAction; set => runAction = value; }

        private void Awake()
        {
            TurnTakingComponent turn = GetComponent<TurnTakingComponent>();

            // A cast gives null when the object does not implement IUnitAction. The skill, item
            // and run values captured here are the ones their handlers use from then on, so later
            // changes to those properties are not seen.
            var iAttackAction = AttackAction as IUnitAction;
            var iSkillAction = SkillAction as IUnitAction;
            var iItemAction = ItemAction as IUnitAction;
            var iRunAction = RunAction as IUnitAction;

            OnAttackButtonPress += (returnFunction, endTurn) =>
            {
                // The attack action is cast again on each press, so a newly assigned AttackAction
                // takes effect at once.
                iAttackAction = AttackAction as IUnitAction;
                if (iAttackAction.IsUsable(gameObject))
                {
                    // The menu is hidden before PickTarget so the action's own UI replaces it. If
                    // the action undoes, it calls returnFunction, which is Return, and the menu
                    // reappears.
                    Continue(returnFunction, endTurn);
                    // The finish callback is the turn.EndTurn captured in Awake, not the endTurn
                    // argument. For clicks from the menu, both refer to the same component's
                    // EndTurn.
                    iAttackAction.PickTarget(returnFunction, GetComponent<PlayerTargetting>(), turn.EndTurn);
                }
            };
            // If the action was null or not an IUnitAction at Awake, no handler is added, and the
            // ?.Invoke in StartTurn makes that button do nothing.
            if (iSkillAction != null)
            {
                OnSkillButtonPress += (returnFunction, endTurn) =>
                {
                    if (iSkillAction.IsUsable(gameObject))
                    {
                        Continue(returnFunction, endTurn);
                        iSkillAction.PickTarget(returnFunction, GetComponent<PlayerTargetting>(), turn.EndTurn);
                    }
                };
            }
            if (iItemAction != null)
            {
                OnItemButtonPress += (returnFunction, endTurn) =>
                {
                    if (iItemAction.IsUsable(gameObject))
                    {
                        Continue(returnFunction, endTurn);
                        iItemAction.PickTarget(returnFunction, GetComponent<PlayerTargetting>(), turn.EndTurn);
                    }
                };
            }
            if (iRunAction != null)
            {
                OnRunButtonPress += (returnFunction, endTurn) =>
                {
                    if (iRunAction.IsUsable(gameObject))
                    {
                        Continue(returnFunction, endTurn);
                        iRunAction.PickTarget(returnFunction, GetComponent<PlayerTargetting>(), turn.EndTurn);
                    }
                };
            }
        }
        public void StartTurn()
        {
            TurnTakingComponent turn = GetComponent<TurnTakingComponent>();

            // A dead unit skips its turn: the turn ends and the method returns before any menu is
            // built or shown.
            if (GetComponent<HealthComponent>().Dead == true)
            {
                turn.EndTurn();
                return;
            }

            // The menu is built and wired only once. Later turns reuse it and only re-enable it,
            // because Continue disabled it when an action was chosen.
            if (instance == null)
            {
                //Create menu
                instance = Instantiate(menuPrefab, CombatCanvasHUD.Instance.transform);
                PlayerCombatUI comUI = instance.GetComponent<PlayerCombatUI>();
                comUI.AttackButton.onClick.AddListener(() =>
                {
                    // This delegate is invoked without ?. because Awake always adds an attack
                    // handler to it.
                    OnAttackButtonPress(Return, turn.EndTurn);
                });
                comUI.SkillsButton.onClick.AddListener(() =>
                {
                    OnSkillButtonPress?.Invoke(Return, turn.EndTurn);
                });
                comUI.ItemsButton.onClick.AddListener(() =>
                {
                    OnItemButtonPress?.Invoke(Return, turn.EndTurn);
                });
                comUI.RunButton.onClick.AddListener(() =>
                {
                    OnRunButtonPress?.Invoke(Return, turn.EndTurn);
                });

                // The name and face icon are read from the CharacterComponent only when the menu
                // is created; they are not refreshed when the menu is reused.
                comUI.NameField.text = GlobalLocalize.Localize(GetComponent<CharacterComponent>().OurCharacter.CharacterNameKey);
                comUI.FaceIcon.sprite = GetComponent<CharacterComponent>().OurCharacter.CombatFaceIcon;
            }
            else
            {
                instance.SetActive(true);
            }
        }

        /// <summary>
        /// Only hides the menu while the chosen action runs; the menu stays hidden until Return or
        /// the next StartTurn shows it.
        /// </summary>
        void Continue(Action returnFunction, Action<int> endTurn)
        {
            instance.SetActive(false);
        }

        /// <summary>
        /// Given to actions as their undo callback, so backing out of target selection brings the
        /// menu back.
        /// </summary>
        void Return()
        {
            instance.SetActive(true);
        }
    }
}
