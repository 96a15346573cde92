/*
 * Lets a unit pick a consumable from an item menu and use it as its turn. PickTarget stores the
 * acting unit and the finish callback, then opens the menu, which later calls UseItem with the
 * chosen entry. UseItem asks the unit's ItemUsingComponent for a temporary copy of the item. It
 * hooks this action's StartActing onto that copy's ItemAction, so this asset's requirements and
 * effects run alongside the item. When consumeItemUses is set, it also switches the component's
 * ConsumeItemUses off until the turn ends or is undone.
 */
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.ActionRequirements;
using CombatSystem.Units.PlayerLogic;
using CombatSystem.Units.UnitComponents;
using Inventory.UI;
using Synthesis;
using Synthesis.Recipes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.UI;

namespace CombatSystem.Units
{
    [CreateAssetMenu(menuName = "Combat/Actions/ItemUsingAction")]
    public class ItemUsingAction : ScriptableObject, IUnitAction
    {
        [SerializeField]
        private float turnOrderMultiplier = 1;
        [SerializeField]
        private UnitActionInfo info;

        [SerializeField]
        private GameObject itemMenuPrefab;
        private GameObject itemMenuInstance;

        [SerializeField]
        private bool consumeItemUses;

        [SerializeField]
        private RecipeRequirement itemMatchRequirement;

        private GameObject source;
        [SerializeField]
        private int turnOrderModifier;

        [SerializeField]
        private ActionRequirementList requirements;
        [SerializeField]
        private EffectList effects;

        private CombatConsumableItem itemUsed;
        private GameObject sourceObject;
        private Action<int> onFinish;

        public UnitActionInfo Info
        {
            get
            {
                return info;
            }

            set
            {
                info = value;
            }
        }

        public void PickTarget(Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish)
        {
            // These are kept in fields because the menu calls UseItem later, and UseItem needs
            // both of them.
            sourceObject = targetting.gameObject;
            onFinish = OnFinish;
            
            itemMenuInstance = Instantiate(itemMenuPrefab);
            itemMenuInstance.GetComponent<CombatItemUI>().SetUI(OnUndo, UseItem, itemMatchRequirement);
        }

        public bool IsUsable(GameObject unit)
        {
            return requirements == null || requirements.RequirementsMet(unit);
        }

        public void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish)
        {
            requirements?.PayRequirements(Source);

            // The empty completion callback means this action never reports a delay; the item's
            // own ItemAction calls the finish callback.
            IEnumerator routine = effects.Action(Source, PrimaryTarget, OtherTargets, () => { }, itemUsed);
            Source.GetComponent<MonoBehaviour>().StartCoroutine(routine);
        }

        public void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            requirements?.ModifyButton(unit, element);

            element.NameField.text = Library.Localization.GlobalLocalize.Localize(info.NameKey);
        }

        public UnitActionInfo GetInfo()
        {
            return info;
        }

        private void UseItem(InventoryItemElement element, Action OnUndo)
        {
            CombatConsumableItem baseItem = element.TargetInventoryItem as CombatConsumableItem;

            // The temporary copy is what gets acted on and recorded as itemUsed. baseItem is null
            // if the chosen entry is not a CombatConsumableItem.
            CombatConsumableItem newItem = sourceObject.GetComponent<ItemUsingComponent>().GetTempConsumableItem(baseItem);

            ItemAction itemAction = newItem.Action;
            // StartActing is appended, so whenever the copy's action acts, it runs with the same
            // source and targets and a null finish callback.
            itemAction.BonusActions += StartActing;

            itemUsed = newItem;

            if (consumeItemUses)
            {
                TurnOffItemConsumption();
            }

            // Both exit paths restore consumption. The undo and finish callbacks each get
            // TurnOnItemConsumptionCallback appended; the finish one goes through a lambda that
            // discards the delay.
            sourceObject.GetComponent<ItemUsingComponent>().UseItem(baseItem, newItem, OnUndo + TurnOnItemConsumptionCallback, onFinish + ((a) => TurnOnItemConsumptionCallback()));
        }

        private void TurnOffItemConsumption()
        {
            sourceObject.GetComponent<ItemUsingComponent>().ConsumeItemUses = false;
        }

        private void TurnOnItemConsumptionCallback()
        {
            // The flag is re-checked so ConsumeItemUses is forced back on only when this action
            // turned it off.
            if (consumeItemUses)
            {
                sourceObject.GetComponent<ItemUsingComponent>().ConsumeItemUses = true;
            }
        }
    }
}
