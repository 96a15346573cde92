/*
 * Data for one store: its key, stocked items with counts, restock interval and the day it last
 * restocked, read and changed by StoreNPC and StoreInventorySerialization.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using Synthesis;
using GameTime;
using Synthesis.Recipes;
using Inventory;
using Inventory.Serialization;

namespace Stores
{
    [System.Serializable]
    public class Store
    {
        public string StoreKey;
        public List<StoreItem> storeItems;
        [SerializeField] int daysPerRestock;
        public int DaysPerRestock
        {
            get { return daysPerRestock; }
            set { daysPerRestock = value; }
        }
        /// <summary>
        /// Has no SerializeField, so Unity does not save it with the scene; it is set by AddStore,
        /// the save loader or the restock step in StoreNPC.
        /// </summary>
        int lastRestockedDay;

        public int LastRestockedDay
        {
            get { return lastRestockedDay; }
            set { lastRestockedDay = value; }
        }

       

        [System.Serializable]
        public class StoreItem
        {
            public Item item;
            public int count;
        }
    }
}
