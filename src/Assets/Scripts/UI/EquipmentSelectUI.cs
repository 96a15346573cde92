/*
 * A popup that lists inventory equipment fitting one slot and filters it by search text. SetUI
 * turns the slot's equipment categories into a RecipeRequirement, builds the list and remembers
 * the equipment the slot held. Inspecting an entry previews it by actually placing it in the slot
 * and recomputing the character's stats. Selecting an entry inspects it and then destroys the
 * popup, which keeps the change. Escape runs Reset, which puts the remembered equipment back.
 */
using System.Collections.Generic;
using AdventureParty;
using Inventory;
using Inventory.UI;
using Library.Localization;
using Library.UI;
using Synthesis;
using Synthesis.Recipes;
using Synthesis.Traits;
using UnityEngine;

namespace Characters.UI
{
    public class EquipmentSelectUI : MonoBehaviour
    {
        [SerializeField]
        private SearchBar searchBar;

        [SerializeField]
        private GameObject itemElement;

        [SerializeField]
        private Transform itemParent;

        [SerializeField]
        private Inventory.UI.ItemDetailUI detailUI;

        [SerializeField]
        private GameObject unequipImage;

        private EquipmentSlot slot;

        private Character character;

        private Equipment originalEquipment;

        List<GameObject> currentEquipmentList = new List<GameObject>();

        private void Awake()
        {
            searchBar.OnTextChange += OnSearchChange;
            detailUI.SetUI((Item)null);
            GetComponent<EscapeToBack>().OnEscape += Reset;
        }

        /// <summary>
        /// slot must be set before PopulateList, which reads slot.Equipment. character must be set
        /// before any inspect callback fires, because InspectItem calls SetCurrentStats on it.
        /// </summary>
        public void SetUI(EquipmentSlot slot, Character character)
        {
            this.slot = slot;
            var requirement = ScriptableObject.CreateInstance(typeof(RecipeRequirement)) as RecipeRequirement;
            requirement.equipmentCategoryRequirement = slot.EquipmentCategories;
            PopulateList(requirement);
            originalEquipment = slot.Equipment;
            this.character = character;
        }

        private void OnSearchChange(string search)
        {
            foreach (var item in currentEquipmentList)
            {
                item.SetActive(false);
                var itemData = item.GetComponent<InventoryItemElement>().TargetInventoryItem;
                if (itemData == null)
                {
                    // The null entry, which means unequip, is shown only when the search text is
                    // empty.
                    item.SetActive(search == "");
                    continue;
                }
                // An item stays visible if the search matches its lowercased name key, its
                // localized name, or the key or localized name of any of its traits or inherent
                // traits.
                if (itemData.NameKey.ToLower().Contains(search) || GlobalLocalize.Localize(itemData.NameKey).ToLower().Contains(search))
                {
                    item.SetActive(true);
                    continue;
                }
                List<Trait> traits = new List<Trait>();
                traits.AddRange(itemData.Traits);
                traits.AddRange(itemData.InherentTraits);
                foreach (var trait in traits)
                {
                    if (trait.NameKey.ToLower().Contains(search) || GlobalLocalize.Localize(trait.NameKey).ToLower().Contains(search))
                    {
                        item.SetActive(true);
                        break;
                    }
                }
            }
        }

        public void PopulateList(RecipeRequirement category)
        {
            
            currentEquipmentList.Clear();
            foreach (var itemData in InventoryObject.Instance.ItemsInInventory)
            {
                if (!category.Matches(itemData))
                {
                    continue;
                }
                // Items equipped by any party member are left out, so one piece cannot sit in two
                // slots.
                if (PlayerParty.Instance.ItemIsEquipped(itemData))
                {
                    continue;
                }
                var item = Instantiate(itemElement, itemParent);
                item.GetComponent<InventoryItemElement>().Set(itemData, SelectEquipment, InspectItem);

                currentEquipmentList.Add(item);
            }
            // When the slot is filled, a trailing entry with no item is added as the option to
            // empty it.
            if (slot.Equipment != null)
            {
                var item = Instantiate(itemElement, itemParent);
                item.GetComponent<InventoryItemElement>().Set(null, SelectEquipment, InspectItem);
                currentEquipmentList.Add(item);
            }

        }

        private void InspectItem(InventoryItemElement itemElement)
        {
            if (itemElement.TargetInventoryItem != null)
            {
                unequipImage.SetActive(false);
                detailUI.gameObject.SetActive(true);
                detailUI.SetUI(itemElement.TargetInventoryItem);
            }
            else
            {
                unequipImage.SetActive(true);
                detailUI.gameObject.SetActive(false);
            }
            // The preview writes straight into the slot. The null entry, or any item that is not
            // Equipment, leaves the slot empty.
            slot.Equipment = itemElement.TargetInventoryItem as Equipment;
            character.SetCurrentStats();

        }

        private void SelectEquipment(InventoryItemElement item)
        {
            InspectItem(item);
            // Closing by selection skips Reset, so the inspected equipment stays in the slot.
            Destroy(gameObject);
        }

        private void Update()
        {
            
        }

        /// <summary>
        /// Runs on escape and restores the equipment the slot held when SetUI ran, undoing any
        /// preview.
        /// </summary>
        private void Reset()
        {
            slot.Equipment = originalEquipment;
        }
    }
}
