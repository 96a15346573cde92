/*
 * A store screen where the player buys listed items until closing it with escape. Each purchase
 * checks money against the quality-scaled StorePrice, moves the item from the sale list into the
 * inventory and redraws the grid. On close, unsold items are destroyed and the bought list goes to
 * onBought.
 */
using System;
using System.Collections.Generic;
using AdventureParty;
using Inventory;
using Inventory.UI;
using Library.UI;
using Synthesis;
using UnityEngine;

namespace Stores.UI
{
    public class StoreUI : MonoBehaviour
    {
        [SerializeField] GeneralInventoryGridUI grid;

        List<Item> items = new List<Item>();
        List<Item> bought = new List<Item>();
        Action<List<Item>> onBought;

        void Awake()
        {
            GetComponent<EscapeToBack>().OnEscape += OnClose;
        }

        /// <summary>
        /// Shows the items for sale; onBought receives the items bought
        /// </summary>
        public void SetUI(List<Item> items, Action<List<Item>> onBought)
        {
            // Keeps the caller's own list, so Buy's removals shrink the caller's sale list too.
            this.items = items;
            this.onBought = onBought;
            grid.SetUI(items, Buy);
        }

        private void Buy(InventoryItemElement element)
        {
            Item item = element.TargetInventoryItem;
            if (Currencies.Money < item.StorePrice) return;

            Currencies.Money -= item.StorePrice;
            items.Remove(item);
            bought.Add(item);
            InventoryObject.Instance.ItemsInInventory.Add(item);
            grid.SetUI(items, Buy);
        }

        private void OnClose()
        {
            foreach (Item item in items)
            {
                Destroy(item);
            }
            onBought(bought);
        }
    }
}
