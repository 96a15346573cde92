/*
 * Holds the items picked up during an adventure and can move them all into the global inventory.
 */
using System.Collections.Generic;
using Synthesis;
using UnityEngine;

namespace Inventory
{
    public class AdventureInventory
    {
        private List<Item> items = new List<Item>();

        public List<Item> Items { get => items; set => items = value; }
        public int Capacity { get => capacity; set => capacity = value; }

        private int capacity = 30;

        /// <summary>
        /// The items are appended to the global list and this list is cleared. Capacity is not
        /// checked here.
        /// </summary>
        public void AddItemsToInventory()
        {
            InventoryObject.Instance.ItemsInInventory.
                AddRange(Items);
            Items.Clear();
        }

    }
}
