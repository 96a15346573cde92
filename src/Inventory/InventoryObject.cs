/*
 * Keeps the player's item list as a lazily created singleton and converts items to and from flat
 * int records for save files. Each item takes itemIntCount (18) ints. Save writes a leading item
 * count followed by the records, and Load reads that count and then exactly that many records,
 * replacing the list. Recipes and traits are stored as indices, so the same RecipeList and
 * TraitSerializationList contents are needed on both sides.
 */
using System.Collections.Generic;
using UnityEngine;
using Synthesis.Recipes;
using Inventory.Serialization;
using System.IO;
using System;
using Synthesis;
using Synthesis.Traits;
using Utility;


namespace Inventory
{
    public class InventoryObject
    {
        private static InventoryObject instance;

        public static InventoryObject Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InventoryObject();
                }
                return instance;
            }
        }

        [SerializeField] private List<Item> itemsInInventory = new List<Item>();
        public List<Item> ItemsInInventory { get { return itemsInInventory; } set { itemsInInventory = value; } }

        /// <summary>
        /// Returns a new copy of the list with equipped items removed, so changing the copy does
        /// not change the inventory.
        /// </summary>
        public List<Item> NonEquipmentItemsInInventory
        {
            get
            {
                List<Item> nonEquipmentItems = new List<Item>();
                nonEquipmentItems.AddRange(itemsInInventory);
                for(int i = 0; i < nonEquipmentItems.Count; i++)
                {
                    Item item = nonEquipmentItems[i];
                    if (AdventureParty.PlayerParty.Instance.ItemIsEquipped(item))
                    {
                        // The i-- makes the loop re-check the item that shifted into this slot.
                        // For example, with equipped items at 0 and 1, both are removed.
                        nonEquipmentItems.RemoveAt(i); i--;
                    }
                }
                return nonEquipmentItems;
            }
        }

        public static int itemIntCount
        {
            get
            {
                return 1 //index in recipe list
                    + 1   //itemQuality
                    + 1    //crafting value
                    + 1     //item cost
                    + 1     //crafting types as int
                    + 4    //inherent trait id
                    + 3    //regular trait id
                    + 5    //stat bonus value
                    + 1; //uses
            }
        }

        /// <summary>
        /// The Unity object is destroyed, not just unlisted, so callers must not use the item
        /// afterwards.
        /// </summary>
        public void RemoveItem(Item item)
        {
            ItemsInInventory.Remove(item);
            UnityEngine.Object.Destroy(item);
        }

        public void CheckInventory()
        {
            foreach (Item item in itemsInInventory)
            {
                Debug.Log(
                    item.NameKey);
                Debug.Log(
                    item.MaterialTypes);
                Debug.Log(
                    item.Quality);
                foreach (Trait trait in item.Traits)
                {
                    Debug.Log(
                        trait);
                }
                Debug.Log(
                    item.CraftingTypes);
                Debug.Log(
                    item.CraftingValue);
                Debug.Log(
                    item.Icon);
            }
        }
        /// <summary>
        /// The first int is the item count, and then count × 18 × 4 bytes are read. For example, 2
        /// items read 144 bytes. The record bytes passed on carry no count prefix, which matches
        /// the offsets ConvertBytesToItems uses.
        /// </summary>
        public void Load(FileStream file, RecipeList recipeList, TraitSerializationList traitList)
        {
            byte[] intBuffer = new byte[sizeof(int)];
            file.Read(intBuffer, 0, intBuffer.Length);

            int count = System.BitConverter.ToInt32(intBuffer, 0);
            byte[] bytes = new byte[count * itemIntCount * sizeof(int)];
            file.Read(bytes, 0, bytes.Length);
            itemsInInventory.Clear();

            itemsInInventory.AddRange(
                    ConvertBytesToItems(bytes, recipeList, traitList)
                );
        }

        public void Save(FileStream file, RecipeList recipeList, TraitSerializationList traitList)
        {
            // The buffer already starts with the item count, which is the int Load reads first.
            byte[] bytes = ConvertItemsToBytes(itemsInInventory, recipeList, traitList);

            file.Write(bytes, 0, bytes.Length);
        }

        public static byte[] ConvertItemsToBytes(List<Item> itemsToConvert, RecipeList recipeList, TraitSerializationList traitList)
        {
            // There is one extra leading int for the count, so item i's record begins at 1 + i ×
            // 18. For example, item 1 occupies indices 19 through 36.
            int[] itemData = new int[itemsToConvert.Count * itemIntCount + 1];
            itemData.SetValue(itemsToConvert.Count, 0);
            for (int i = 0; i < itemsToConvert.Count; i++)
            {
                Item item = itemsToConvert[i];

                //index in recipe list
                itemData.SetValue(
                    recipeList.GetItemIndexFromItem(item),
                    1 + i * itemIntCount);
                // The -1 index is still written; only an error is logged.
                if(recipeList.GetItemIndexFromItem(item) == -1)
                {
                    Debug.LogError(item + " is an unlisted item");
                }

                //itemQuality
                itemData.SetValue(
                    item.Quality,
                    2 + i * itemIntCount);

                //itemCraftingVal
                itemData.SetValue(
                    item.CraftingValue,
                    3 + i * itemIntCount);
                
                //itmCost
                itemData.SetValue(
                    item.ItemCost,
                    4 + i * itemIntCount);

                //craftingTypes
                itemData.SetValue(
                    (int)item.CraftingTypes,
                    5 + i * itemIntCount);

                //inherent trait ids
                for (int j = 0; j < 4; j++)
                {
                    // Only the first 4 inherent traits are stored. Empty slots are filled with -2,
                    // and traits beyond the fourth are dropped.
                    if(j < item.InherentTraits.Count)
                        itemData.SetValue(
                            item.InherentTraits[j].SerializationId,
                            6 + j + i * itemIntCount);
                        else
                        itemData.SetValue(
                            -2,
                            6 + j + i * itemIntCount);
                }

                //trait ids
                for (int j = 0; j < 3; j++)
                {
                    // Only the first 3 regular traits are stored, and unused slots hold -2.
                    if (j < item.Traits.Count)
                        itemData.SetValue(
                            item.Traits[j].SerializationId,
                            10 + j + i * itemIntCount);
                    else
                        itemData.SetValue(
                            -2,
                            10 + j + i * itemIntCount);
                }


                //stat bonus values
                Equipment equipment = item as Equipment;
                // Non-equipment items store zeros for all five stats. The order attack, defense,
                // health, mana, speed must match the reading side.
                if (equipment == null)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        itemData.SetValue(
                            0,
                            13 + j + i * itemIntCount);
                    }
                }
                else
                {
                    itemData.SetValue(
                        equipment.BaseBonusAttack,
                        13 + i * itemIntCount);
                    itemData.SetValue(
                        equipment.BaseBonusDefense,
                        14 + i * itemIntCount);
                    itemData.SetValue(
                        equipment.BaseBonusHealth,
                        15 + i * itemIntCount);
                    itemData.SetValue(
                        equipment.BaseBonusMana,
                        16 + i * itemIntCount);
                    itemData.SetValue(
                        equipment.BaseBonusSpeed,
                        17 + i * itemIntCount);
                }

                CombatConsumableItem consumableItem = item as CombatConsumableItem;
                // For items that are not consumables, the uses slot keeps the array's default of
                // 0.
                if (consumableItem != null)
                {
                    itemData.SetValue(
                        consumableItem.Uses,
                        18 + i * itemIntCount);
                }
            }

            byte[] bytes = new byte[itemData.Length * sizeof(int)];
            System.Buffer.BlockCopy(itemData, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Converts a byte array into a list of items
        /// </summary>
        /// <param name="data">The array to convert to objects</param>
        public static List<Item> ConvertBytesToItems(byte[] data, RecipeList recipes, TraitSerializationList traitList)
        {
            // Offsets here are relative to each record, with no count prefix. Offset 0 is the
            // recipe index, 1–4 are quality, crafting value, cost and crafting types, 5–8 the
            // inherent traits, 9–11 the regular traits, 12–16 the stats, and 17 the uses.
            List<Item> itemList = new List<Item>();
            int[] itemData = new int[data.Length / sizeof(int)];
            System.Buffer.BlockCopy(data, 0, itemData, 0, data.Length);

            for (int i = 0; ((i * itemIntCount) < itemData.Length); i++)
            {
                Recipe recipe = recipes.GetRecipeFromIndex(itemData[i * itemIntCount]);
                // A record whose recipe index resolves to no recipe is skipped after logging, so
                // the returned list can be shorter than the stored count.
                if(recipe == null)
                {
                    Debug.LogError("Item Index Not Valid: " + itemData[i * itemIntCount]);
                    continue;
                }
                // Each item is a fresh copy of the recipe's result, and its stored fields are then
                // written over it.
                itemList.Add(Item.Instantiate(recipe.ResultingItem));

                Item item = itemList[itemList.Count - 1];

                //itemQuality
                item.Quality = itemData[i * itemIntCount + 1];

                //itemCraftingVal
                item.CraftingValue = itemData[i * itemIntCount + 2];

                //itmCost
                item.ItemCost = itemData[i * itemIntCount + 3];

                //craftingType
                item.CraftingTypes = (Item.CraftingType)itemData[i * itemIntCount + 4];

                //trait ids
                item.InherentTraits.Clear();
                // The copied template's trait lists are emptied so that only the stored traits
                // remain.
                item.Traits.Clear();

                for (int j = 0; j < 4; j++)
                {
                    Trait trait = traitList.GetTraitFromIndex(itemData[i * itemIntCount + 5 + j]);
                    // A slot whose index resolves to no trait, such as the -2 filler, is skipped.
                    if (trait != null)
                    {
                        item.InherentTraits.Add(
                        trait);
                        ConsumableEffectTrait consumableEffectTrait = trait as ConsumableEffectTrait;
                        // An inherent effect trait changes the item only when the item is a combat
                        // consumable. Regular effect traits below are applied regardless of the
                        // item's type.
                        if (item as CombatConsumableItem != null && consumableEffectTrait != null)
                        {
                            consumableEffectTrait.ModifyItem(item);
                        }
                    }
                }

                for (int j = 0; j < 3; j++)
                {
                    Trait trait = traitList.GetTraitFromIndex(itemData[i * itemIntCount + 9 + j]);
                    if (trait != null)
                    {
                        item.Traits.Add(
                            trait);
                        (trait as ConsumableEffectTrait)?.ModifyItem(item);
                    }
                }

                //stat bonus values
                Equipment equipment = item as Equipment;
                CombatConsumableItem consumableItem = item as CombatConsumableItem;

                if (equipment != null)
                {
                    equipment.BaseBonusAttack = itemData[i * itemIntCount + 12 + 0];
                    equipment.BaseBonusDefense = itemData[i * itemIntCount + 12 + 1];
                    equipment.BaseBonusHealth = itemData[i * itemIntCount + 12 + 2];
                    equipment.BaseBonusMana = itemData[i * itemIntCount + 12 + 3];
                    equipment.BaseBonusSpeed = itemData[i * itemIntCount + 12 + 4];
                }
                //uses
                if (consumableItem != null)
                {
                    // Uses is assigned after every ModifyItem call, so the stored value is final.
                    consumableItem.Uses = itemData[i * itemIntCount + 17];
                }

            }
            return itemList;
        }
    }
}
