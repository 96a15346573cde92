/*
 * Uses combat consumables through per-use copies. GetTempConsumableItem clones the item, links the
 * clone's action back to the original item and its effects, and lets the clone's traits modify
 * that action. UseItem hands the action to targeting and, once targeting finishes, spends a use on
 * the original. Clones are kept until this component is destroyed.
 */
using CombatSystem.Units.PlayerLogic;
using Library.Data;
using Synthesis;
using Synthesis.Traits;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class ItemUsingComponent : MonoBehaviour
    {

        List<CombatConsumableItem> temps = new List<CombatConsumableItem>();
        bool consumeItemUses = true;
        public bool ConsumeItemUses { get => consumeItemUses; set => consumeItemUses = value; }

        public CombatConsumableItem GetTempConsumableItem(CombatConsumableItem consumable)
        {
            CombatConsumableItem tempConsumable = Instantiate(consumable);

            tempConsumable.Action.SourceItem = consumable;
            tempConsumable.Action.Effects = consumable.Action.Effects;


            foreach (Trait trait in tempConsumable.AllTraits)
            {
                if (trait is IUsableItemActionModifyingTrait modTrait)
                {
                    modTrait.ModifyAction(tempConsumable.Action);
                }
            }

            temps.Add(tempConsumable);
            return tempConsumable;
        }

        public void UseItem(CombatConsumableItem consumable, CombatConsumableItem tempConsumable, Action onUndo, Action<int> onFinish)
        {
            if (tempConsumable == null)
            {
                tempConsumable = GetTempConsumableItem(consumable);
            }

            // The flag is captured now, so changing ConsumeItemUses while targeting is pending
            // does not affect this use.
            bool consumeUses = ConsumeItemUses;
            // The combined delegate runs the caller's onFinish first, then the use bookkeeping.
            // The item is removed from the inventory and destroyed only when Uses lands exactly on
            // 0.
            tempConsumable.Action.PickTarget(onUndo, GetComponent<PlayerTargetting>(), onFinish + ((int a) =>
            {
                if (consumeUses)
                {
                    consumable.Uses--;
                }
                if (consumable.Uses == 0)
                {
                    Inventory.InventoryObject.Instance.ItemsInInventory.Remove(consumable);
                    Destroy(consumable);
                }
            }));
        }

        private void OnDestroy()
        {
            foreach (var temp in temps)
            {
                Destroy(temp);
            }
        }
    }
}
