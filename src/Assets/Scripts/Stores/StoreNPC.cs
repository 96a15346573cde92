/*
 * Puts a store entry on an NPC's click menu and ties the NPC to a cached store: on Start it either
 * registers its own store or adopts the cached one with the same key and adds the restocks due
 * since LastRestockedDay. Opening the menu hands StoreUI one copy of each stocked item per unit of
 * count, and purchases reported back lower the matching counts.
 */
using Overworld.TopDownCharacterControls.Clickables;
using Stores.UI;
using Synthesis;
using System.Collections.Generic;
using UnityEngine;

namespace Stores
{
    public class StoreNPC : MonoBehaviour
    {
        [SerializeField] CreateOverworldInteractableMenuOnClick menu;
        [SerializeField] Store store;
        public Store Store
        {
            get { return store; }
            set { store = value; }
        }
        [SerializeField] GameObject menuPrefab;
        GameObject menuInstance;

        /// <summary>
        /// Restocking never lifts an entry above this count.
        /// </summary>
        const int itemCountMaximum = 5;

        private void Start()
        {
            //Check if a store with this key already exists, otherwise add this store to that location.
            Store serializationLoadedStore = StoreInventorySerialization.GetStore(Store.StoreKey);
            if (serializationLoadedStore == null) StoreInventorySerialization.AddStore(Store); //if it doesn't exist, then just add this store to the cache of known stores.
            else
            {
                //Calculate how many restocks should have happened, including day restock nerf
                serializationLoadedStore.DaysPerRestock = store.DaysPerRestock;
                Store = serializationLoadedStore;
                // Worked example: DaysPerRestock 3, last restock day 10 and today 17 give
                // deltaDays 7 and two restocks, and LastRestockedDay becomes 16 so the leftover
                // day still counts toward the next restock.
                int deltaDays = GameTime.GameTimeHandler.CurrentDateTime.PureDays - Store.LastRestockedDay;
                int itemsToAdd = deltaDays / Store.DaysPerRestock;
                Store.LastRestockedDay = GameTime.GameTimeHandler.CurrentDateTime.PureDays - deltaDays % Store.DaysPerRestock;
                // StoreItem is a class, so changing count inside foreach updates the cached
                // entries.
                foreach (Store.StoreItem item in Store.storeItems)
                {
                    item.count += itemsToAdd;
                    item.count = Mathf.Min(itemCountMaximum, item.count);
                }
            }
            menu.Actions.Add(OnMenuClick);
            menu.ButtonNames.Add("menu.store");
        }

        public void OnMenuClick()
        {
            menuInstance = Instantiate(menuPrefab);
            List<Item> instanceStoreItems = new List<Item>();
            foreach (Store.StoreItem item in Store.storeItems)
            {
                for (int i = 0; i < item.count; i++)
                {
                    // Each unit is a separate instantiated copy, so StoreUI receives copies rather
                    // than the stored item objects.
                    instanceStoreItems.Add(Instantiate(item.item));
                    Debug.Log(instanceStoreItems[i].Traits.Count);
                    Debug.Log(item.item.Traits.Count);
                }
            }
            menuInstance.GetComponent<StoreUI>().SetUI(instanceStoreItems, RemoveItemsFromInventory);
        }

        private void RemoveItemsFromInventory(List<Item> items)
        {
            foreach (Item item in items)
            {
                foreach (Store.StoreItem storeItem in Store.storeItems)
                {
                    // Matched by IsEquivalent rather than identity because the UI holds copies;
                    // every equivalent entry is decremented once per purchased item.
                    if (item.IsEquivalent(storeItem.item))
                    {
                        storeItem.count--;
                    }
                }
            }
        }
    }
}
