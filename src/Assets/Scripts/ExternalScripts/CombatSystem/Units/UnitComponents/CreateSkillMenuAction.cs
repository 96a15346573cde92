/*
 * Serves as the unit's skill action by opening a skill menu built from the objects in Actions.
 * PickTarget spawns the menu under this object, casts each entry to IUnitAction, and hands that
 * list, the undo and finish callbacks, and the targeting object to PlayerSkillUI. StartActing only
 * logs an error, and GetInfo returns null.
 */
using CombatSystem.UI;
using CombatSystem.Units.UnitComponents;
using Library.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PlayerLogic
{
    public class CreateSkillMenuAction : MonoBehaviour, IUnitAction
    {
        [SerializeField]
        private GameObject skillMenuPrefab;
        private GameObject skillMenuInstance;
        private Action onButtonPress;
        private List<UnityEngine.Object> actions = new List<UnityEngine.Object>();

        public List<UnityEngine.Object> Actions { get => actions; set => actions = value; }

        public bool IsUsable(GameObject unit)
        {
            return true;
        }

        public void PickTarget(System.Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish)
        {
            // Each call instantiates a new menu and overwrites the stored reference to the
            // previous one.
            skillMenuInstance = Instantiate(skillMenuPrefab, transform);
            List<IUnitAction> unitActions = new List<IUnitAction>();
            foreach (var action in Actions)
            {
                // Entries that do not implement IUnitAction become null items instead of being
                // dropped, so the list keeps the same count and order as Actions.
                unitActions.Add(action as IUnitAction);
            }

            skillMenuInstance.GetComponent<PlayerSkillUI>().SetUI(onButtonPress, unitActions, OnUndo, targetting, OnFinish);
        }

        public void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish)
        {
            Debug.LogError("Problem");
        }

        public void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            element.NameField.GetComponent<I2.Loc.Localize>().Term = "button.skill";
        }

        public UnitActionInfo GetInfo()
        {
            return null;
        }
    }
}
