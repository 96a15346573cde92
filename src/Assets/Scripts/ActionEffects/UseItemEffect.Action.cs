/*
 * Runs a consumable item's combat effects as a nested coroutine, then spends one use of the
 * inventory copy and removes and destroys it once its uses reach zero. Any item that is not a
 * CombatConsumableItem completes at once with no effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Synthesis;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    public partial class UseItemEffect
    {
        /// <summary>
        /// uses the source item on the targets: runs the item's effects, then takes one of its uses (the item leaves the inventory at 0)
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
        {
            CombatConsumableItem item = sourceItem as CombatConsumableItem;
            if (item == null)
            {
                OnComplete.Invoke();
                yield break;
            }
            // Effects and use counting act on the action's SourceItem when it is a consumable,
            // otherwise on the item passed in.
            CombatConsumableItem inventoryItem = item.Action.SourceItem as CombatConsumableItem ?? item;
            // The inner OnComplete does nothing, so the effect counts as finished only when the
            // inner routine runs out, which the loop below waits for.
            IEnumerator routine = item.Action.Effects.Action(Source, PrimaryTarget, SecondaryTargets, () => { }, inventoryItem);
            while (routine.MoveNext())
            {
                yield return routine.Current;
            }
            if (useItemUses)
            {
                inventoryItem.Uses--;
                if (inventoryItem.Uses == 0)
                {
                    Inventory.InventoryObject.Instance.ItemsInInventory.Remove(inventoryItem);
                    Destroy(inventoryItem);
                }
            }
            OnComplete.Invoke();
        }
    }
}
