/*
 * A pick-up screen for a node's gathered items: each click moves an item into the adventure
 * inventory and redraws the grid, and IsEmpty reports when the list has run out.
 */
using System.Collections.Generic;
using AdventureParty;
using Inventory;
using Inventory.UI;
using Synthesis;
using UnityEngine;

namespace Overworld.UI
{
    public class CollectionNodeUI : MonoBehaviour
    {
        [SerializeField]
        private GeneralInventoryGridUI grid;

        private List<Item> items = new List<Item>();

        /// <summary>
        /// Shows the gathered items to pick up
        /// </summary>
        public void SetUI(List<Item> items)
        {
            // The caller's list itself is kept, and it shrinks as items are picked.
            this.items = items;
            grid.SetUI(items, PickItem);
        }

        /// <summary>
        /// True when every item was taken
        /// </summary>
        public bool IsEmpty()
        {
            return items.Count == 0;
        }

        private void PickItem(InventoryItemElement element)
        {
            AdventureInventory adventureInventory = PlayerParty.Instance.AdventureInventory;
            // With the inventory at capacity the click is ignored and the item stays listed.
            if (adventureInventory.Items.Count >= adventureInventory.Capacity)
            {
                return;
            }
            items.Remove(element.TargetInventoryItem);
            adventureInventory.Items.Add(element.TargetInventoryItem);
            grid.SetUI(items, PickItem);
        }
    }
}
