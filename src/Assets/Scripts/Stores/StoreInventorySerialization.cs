/*
 * Keeps a static cache of stores by key and writes it to or reads it from a save stream in a fixed
 * binary layout. Save writes the store count, then for each store the key length, the key's UTF-8
 * bytes, the item count, the items through InventoryObject.ConvertItemsToBytes, one int count per
 * item and the last restocked day. Load reads the same fields in the same order and replaces the
 * cache. Ints are copied with Buffer.BlockCopy and read with BitConverter, both in the machine's
 * native byte order.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;
using Inventory.Serialization;
using Inventory;
using GameTime;
using Synthesis;
using Synthesis.Recipes;

namespace Stores
{
    public static class StoreInventorySerialization
    {
        static List<Store> stores = new List<Store>();

        #region Store Functions
        /// <summary>
        /// Returns the first cached store whose key matches, or null when none does.
        /// </summary>
        public static Store GetStore(string key)
        {
            foreach (Store store in stores)
            {
                if (store.StoreKey == key) return store;
            }

            return null;
        }
        public static void AddStore(Store store)
        {
            // A newly registered store counts as restocked today, so restock counting starts from
            // the current day.
            store.LastRestockedDay = GameTimeHandler.CurrentDateTime.PureDays;
            stores.Add(store);
        }

        #endregion

        #region Save and Load
        public static void Save(FileStream file, RecipeList recipes, TraitSerializationList traits)
        {
            //How many stores
            int[] intHolder = { stores.Count };
            // The count goes out as one native-order int of four bytes.
            byte[] bytes = new byte[sizeof(int)];

            Buffer.BlockCopy(intHolder, 0, bytes, 0, bytes.Length);
            file.Write(bytes, 0, bytes.Length);

            foreach (Store store in stores)
            {
                WriteStore(store, file, recipes, traits);
            }
        }


        static void WriteStore(Store store, FileStream file, RecipeList recipes, TraitSerializationList traits)
        {
            //store key string
            int[] intHolder = { store.StoreKey.Length };
            // The length prefix is StoreKey.Length, a character count, followed by the key's UTF-8
            // bytes.
            byte[] bytes = new byte[sizeof(int)];

            Buffer.BlockCopy(intHolder, 0, bytes, 0, bytes.Length);
            file.Write(bytes, 0, bytes.Length);

            bytes = new byte[store.StoreKey.Length * sizeof(char)];
            bytes = Encoding.UTF8.GetBytes(store.StoreKey);
            file.Write(bytes, 0, bytes.Length);

            //Store Item Count
            intHolder = new int[] { store.storeItems.Count };
            bytes = new byte[sizeof(int)];

            Buffer.BlockCopy(intHolder, 0, bytes, 0, bytes.Length);
            file.Write(bytes, 0, bytes.Length);
            // Items and counts are split into parallel lists so the items go through the inventory
            // encoder while the counts follow as a plain int block.
            List<Item> items = new List<Item>();
            List<int> itemCounts = new List<int>();

            for (int i = 0; i < store.storeItems.Count; i++)
            {
                items.Add(store.storeItems[i].item);
                itemCounts.Add(store.storeItems[i].count);
            }
            
            //Items
            //This will use that same scary one-liner to write the items into the stream
            byte[] itemBytes = InventoryObject.ConvertItemsToBytes(items, recipes, traits);
            file.Write(itemBytes, 0, itemBytes.Length);

            //Item Counts
            byte[] counts = new byte[itemCounts.Count * sizeof(int)];
            // BlockCopy from an int array writes each count as four bytes, e.g. three entries give
            // twelve bytes.
            Buffer.BlockCopy(itemCounts.ToArray(), 0, counts, 0, counts.Length);
            file.Write(counts, 0, counts.Length);

            //Last Restocked Day
            intHolder = new int[] { store.LastRestockedDay };
            bytes = new byte[sizeof(int)];

            Buffer.BlockCopy(intHolder, 0, bytes, 0, bytes.Length);
            file.Write(bytes, 0, bytes.Length);

        }

        public static void Load(FileStream file, RecipeList recipes, TraitSerializationList traits)
        {
            byte[] storeCountBytes = new byte[sizeof(int)];
            file.Read(storeCountBytes, 0, storeCountBytes.Length);
            int storeCount = BitConverter.ToInt32(storeCountBytes, 0);
            // The cache is cleared only after the store count has been read, then refilled store
            // by store from the stream.
            stores.Clear();

            for (int i = 0; i < storeCount; i++)
            {
                stores.Add(LoadStore(file, recipes, traits));
            }
        }
        static Store LoadStore(FileStream file, RecipeList recipes, TraitSerializationList traits)
        {
            Store store = new Store();

            //String key
            byte[] byteHolder = new byte[sizeof(int)];
            file.Read(byteHolder, 0, byteHolder.Length);

            byte[] nameBytes = new byte[BitConverter.ToInt32(byteHolder, 0)];
            file.Read(nameBytes, 0, nameBytes.Length);
            store.StoreKey = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);

            //int itemCount
            byte[] itemCountBytes = new byte[sizeof(int)];
            file.Read(itemCountBytes, 0, itemCountBytes.Length);
            int itemCount = BitConverter.ToInt32(itemCountBytes, 0);

            //List<Item>
            //This will the the scary one-liner to create the items to add into the store
            byte[] itemBytes = new byte[(InventoryObject.itemIntCount * itemCount) * sizeof(int)];
            file.Read(byteHolder, 0, byteHolder.Length);
            file.Read(itemBytes, 0, itemBytes.Length);
            List<Item> storeItems = InventoryObject.ConvertBytesToItems(itemBytes, recipes, traits);
            
            //Item Counts
            byte[] counts = new byte[sizeof(int) * itemCount];
            file.Read(counts, 0, counts.Length);

            int[] itemCounts = new int[itemCount];
            // Counts are copied back into an int array and paired with the items by index, so the
            // order written in WriteStore has to match.
            Buffer.BlockCopy(counts, 0, itemCounts, 0, counts.Length);

            store.storeItems = new List<Store.StoreItem>();
            for (int i = 0; i < itemCount; i++)
            {
                Store.StoreItem storeItem = new Store.StoreItem();
                storeItem.item = storeItems[i];
                storeItem.count = itemCounts[i];
                store.storeItems.Add(storeItem);
            }

            //LastRestockedDay
            byte[] lastRestockedBytes = new byte[sizeof(int)];
            file.Read(lastRestockedBytes, 0, lastRestockedBytes.Length);
            // DaysPerRestock is not part of this layout; StoreNPC.Start copies it from the scene's
            // store after loading.
            store.LastRestockedDay = BitConverter.ToInt32(lastRestockedBytes, 0);
            return store;
        }

        #endregion
    }
}
