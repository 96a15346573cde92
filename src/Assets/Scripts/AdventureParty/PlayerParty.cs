/*
 * Holds the player's party as one shared instance, created on first access. It has three fixed
 * active slots, an overflow list of inactive members, the crafting level and the adventure
 * inventory. Unlocking a member fills the first empty active slot and only then adds to the
 * inactive list. Party queries either walk the active slots and skip the empty ones, or use
 * UnlockedCharacters, which merges both lists and moves the main character to the front. Drop
 * counts pass through each active member's modifier in turn.
 */
using System.Collections.Generic;
using GameTime;
using Inventory;
using Synthesis;
using UnityEngine;

namespace AdventureParty
{
    public class PlayerParty
    {
        private static PlayerParty instance;

        public static PlayerParty Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerParty();
                }
                return instance;
            }
        }

        private const int activePartySize = 3;

        // one entry per party slot, null while the slot is free
        [SerializeField] private List<AdventurePartyMember> activeCharacters = new List<AdventurePartyMember>(new AdventurePartyMember[activePartySize]);
        [SerializeField] private List<AdventurePartyMember> inactiveCharacters = new List<AdventurePartyMember>();
        [SerializeField] private int playerCraftingLevel = 1;
        private AdventureInventory adventureInventory = new AdventureInventory();

        public List<AdventurePartyMember> ActiveCharacters { get { return activeCharacters; } }
        public List<AdventurePartyMember> InactiveCharacters { get { return inactiveCharacters; } }
        public int PlayerCraftingLevel { get { return playerCraftingLevel; } }
        public AdventureInventory AdventureInventory { get { return adventureInventory; } }

        /// <summary>
        /// A new list of every party member, the main character first
        /// </summary>
        public List<AdventurePartyMember> UnlockedCharacters
        {
            get
            {
                List<AdventurePartyMember> unlocked = new List<AdventurePartyMember>();
                foreach (AdventurePartyMember member in activeCharacters)
                {
                    if (member != null)
                    {
                        unlocked.Add(member);
                    }
                }
                unlocked.AddRange(inactiveCharacters);
                // Example: active [A, empty, MC] and inactive [B] give [A, MC, B], and the move
                // below makes it [MC, A, B]. An index of 0, or -1 when not found, leaves the order
                // as it is.
                int mainIndex = unlocked.FindIndex(member => member.Character.CharacterNameKey == "characterName.MC");
                if (mainIndex > 0)
                {
                    AdventurePartyMember main = unlocked[mainIndex];
                    unlocked.RemoveAt(mainIndex);
                    unlocked.Insert(0, main);
                }
                return unlocked;
            }
        }

        public bool ItemIsEquipped(Item item)
        {
            foreach (AdventurePartyMember member in UnlockedCharacters)
            {
                foreach (EquipmentSlot slot in member.Character.EquipmentSlots)
                {
                    // Reference comparison: another copy of the same item does not count as
                    // equipped.
                    if (slot.Equipment == item)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the member to the first free party slot, or to the inactive characters when the party is full
        /// </summary>
        public void UnlockCharacter(AdventurePartyMember member)
        {
            member.Unlocked = true;
            // IndexOf(null) finds the first empty slot, so slots fill from the left, and -1 means
            // all three are taken.
            int freeSlot = activeCharacters.IndexOf(null);
            if (freeSlot >= 0)
            {
                activeCharacters[freeSlot] = member;
            }
            else
            {
                inactiveCharacters.Add(member);
            }
        }

        public void Rest(int hours)
        {
            // Only moves the game clock forward, and nothing here restores health or mana.
            GameTimeHandler.CurrentDateTime.Hours += hours;
        }

        public int GetModifiedDropCount(int originalDropCount, List<Item.MaterialType> materialTypes, List<Item.MaterialType2> materialType2s)
        {
            int dropCount = originalDropCount;
            foreach (AdventurePartyMember member in activeCharacters)
            {
                if (member != null)
                {
                    // Each member receives the count already changed by the members before it, so
                    // the modifiers stack in slot order.
                    dropCount = member.GetModifiedDropCount(dropCount, materialTypes, materialType2s);
                }
            }
            return dropCount;
        }
    }
}
