/*
 * Opens an item menu as the unit's item action and passes the chosen consumable on to the
 * targeting object's ItemUsingComponent. PickTarget stores the finish callback and the targeting
 * object, spawns the menu under this object, and gives the menu UseItem as its selection handler.
 * UseItem reads those stored fields, so it works only after PickTarget has run. StartActing only
 * logs an error, and GetInfo returns null.
 */
using CombatSystem.UI;
using CombatSystem.Units.UnitComponents;
using Inventory.UI;
using Synthesis;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PlayerLogic
{
    public class CreateItemMenuAction : MonoBehaviour, IUnitAction
    {
        [SerializeField]
        private GameObject itemMenuPrefab;

        private GameObject itemMenuInstance;
        private PlayerTargetting targetting;
        private System.Action<int> onFinish;
        public bool IsUsable(GameObject unit)
        {
            return true;
        }

        public void PickTarget(System.Action OnUndo, PlayerTargetting targetting, System.Action<int> OnFinish)
        {
            onFinish = OnFinish;
            this.targetting = targetting;
            itemMenuInstance = Instantiate(itemMenuPrefab, transform);
            itemMenuInstance.GetComponent<CombatItemUI>().SetUI(OnUndo, UseItem, null);
        }

        public void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish)
        {
            Debug.LogError("Problem");
        }

        public void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            element.NameField.GetComponent<I2.Loc.Localize>().Term = "button.item";
        }

        public UnitActionInfo GetInfo()
        {
            return null;
        }

        void UseItem(InventoryItemElement element, System.Action OnUndo)
        {
            // The `as` cast gives null when the element's item is not a CombatConsumableItem, and
            // that null is passed on to UseItem as the item.
            var itemToUse = element.TargetInventoryItem as CombatConsumableItem;
            targetting.GetComponent<ItemUsingComponent>().UseItem(itemToUse, null, OnUndo, onFinish);
        }
    }
}
