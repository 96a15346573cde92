/*
 * Builds a grid of InventoryItemElement objects from a caller's item list, filters them by search
 * text and reorders them from a sort dropdown. SetUI stores the caller's click and hover callbacks
 * and the list, then rebuilds the grid through PopulateList. Each element reports clicks to
 * SelectItem and hovers to InspectItem. InspectItem fills the detail panel before passing the
 * hover on to the caller. currentItemList holds the spawned objects in display order, and sorting
 * reorders both that list and the objects' sibling order.
 */
using System.Collections.Generic;
using Library.Localization;
using Synthesis;
using Synthesis.Traits;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Log = Utility.Log;

namespace Inventory.UI
{
    public class GeneralInventoryGridUI : MonoBehaviour
    {
        [SerializeField] private Library.UI.SearchBar searchBar;
        [SerializeField] private GameObject itemElement;
        [SerializeField] private Transform itemParent;
        [SerializeField] private ItemDetailUI detailUI;
        [SerializeField] private TMP_Dropdown dropdown;

        /// <summary>
        /// This field is invoked without a null check, so every SetUI caller must supply a click
        /// callback.
        /// </summary>
        private System.Action<InventoryItemElement> OnElementClick;
        private System.Action<InventoryItemElement> OnElementHover;
        /// <summary>
        /// The caller's list is kept by reference. CompareByOriginalOrder reads each item's
        /// position in it.
        /// </summary>
        private List<Item> baseItemList = new List<Item>();
        private List<GameObject> currentItemList = new List<GameObject>();
        /// <summary>
        /// This starts at 0, so the first time option 0 is picked it counts as a repeat and the
        /// order is reversed.
        /// </summary>
        private int lastIndex;

        /// <summary>
        /// Subscribes to the search bar and dropdown and empties the detail panel. It also replaces
        /// each dropdown label with its localized text in place, one time only.
        /// </summary>
        private void Awake()
        {
            searchBar.OnTextChange += OnSearchChange;
            detailUI?.SetUI((Synthesis.Item)null);
            dropdown.onValueChanged.AddListener(OnDropdownChange);
            foreach(TMP_Dropdown.OptionData option in dropdown.options)
            {
                option.text = GlobalLocalize.Localize(option.text);
            }
        }

        /// <summary>
        /// IsPreSelected is checked for each item as it is created, and the items it accepts start
        /// marked as selected.
        /// </summary>
        public void SetUI(List<Item> items, System.Action<InventoryItemElement> OnElementClick, System.Predicate<Item> IsPreSelected = null,
            System.Action<InventoryItemElement> OnElementHover = null)
        {
            this.OnElementClick = OnElementClick;
            this.OnElementHover = OnElementHover;
            baseItemList = items;
            PopulateList(IsPreSelected);
            searchBar.Clear();
        }

        /// <summary>
        /// Each element is hidden first and shown again on the first match. A match is a substring
        /// hit on the item's name key or localized name, or on any of its regular or inherent
        /// traits. Only the candidate text is lowercased; the search string is used as given.
        /// </summary>
        private void OnSearchChange(string search)
        {
            foreach(GameObject element in currentItemList)
            {
                Item item = element.GetComponent<InventoryItemElement>().TargetInventoryItem;
                element.SetActive(false);
                if(item.NameKey.ToLower().Contains(search) || GlobalLocalize.Localize(item.NameKey).ToLower().Contains(search))
                {
                    element.SetActive(true);
                    continue;
                }
                List<Trait> allTraits = new List<Trait>();
                allTraits.AddRange(item.Traits);
                allTraits.AddRange(item.InherentTraits);

                foreach(Trait trait in allTraits)
                {
                    if(trait.NameKey.ToLower().Contains(search) || GlobalLocalize.Localize(trait.NameKey).ToLower().Contains(search))
                    {
                        element.SetActive(true);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Option 0 restores list order, 1 sorts by quality (high first), 2 by crafting value (high
        /// first), 3 by item cost (low first) and 4 by price (high first). Picking the same option
        /// twice in a row re-sorts and then reverses, so the second pick of quality shows low
        /// first.
        /// </summary>
        private void OnDropdownChange(int value)
        {
            if(value == 0)
            {
                currentItemList.Sort(CompareByOriginalOrder);
            }else if(value == 1)
            {
                currentItemList.Sort(CompareByQuality);
            }
            else if (value == 2)
            {
                currentItemList.Sort(CompareByCraftingValue);
            }
            else if (value == 3)
            {
                currentItemList.Sort(CompareByItemCost);
            }
            else if (value == 4)
            {
                currentItemList.Sort(CompareByPrice);
            }

            if (lastIndex == value)
            {
                currentItemList.Reverse();
            }
            // Moving each object to the end, in list order, makes the hierarchy, and so the
            // layout, follow currentItemList.
            foreach(GameObject element in currentItemList)
            {
                element.transform.SetAsLastSibling();
            }
            lastIndex = value;
        }

        /// <summary>
        /// All previously spawned elements are destroyed before one new element is created for each
        /// item in baseItemList.
        /// </summary>
        private void PopulateList(System.Predicate<Item> IsPreSelected)
        {
            foreach(GameObject element in currentItemList)
            {
                Destroy(element);
            }
            currentItemList.Clear();
            foreach(Item item in baseItemList)
            {
                GameObject element = Instantiate(itemElement, itemParent);
                element.GetComponent<InventoryItemElement>().Set(item, SelectItem, InspectItem);
                currentItemList.Add(element);
                if(IsPreSelected != null)
                {
                    if (IsPreSelected(item))
                    {
                        element.GetComponent<InventoryItemElement>().Select();
                    }
                }

            }
        }

        private void InspectItem(InventoryItemElement item)
        {
            detailUI.SetUI(item.TargetInventoryItem);
            OnElementHover?.Invoke(item);
        }

        private void SelectItem(InventoryItemElement item)
        {
            OnElementClick(item);
        }

        /// <summary>
        /// Items are compared by their index in baseItemList. An item not found there gets -1 and
        /// sorts first.
        /// </summary>
        int CompareByOriginalOrder(GameObject a, GameObject b)
        {
            Item itemA = a.GetComponent<InventoryItemElement>().TargetInventoryItem;
            Item itemB = b.GetComponent<InventoryItemElement>().TargetInventoryItem;
            int indexA = baseItemList.IndexOf(itemA);
            int indexB = baseItemList.IndexOf(itemB);
            return indexA - indexB;
        }

        int CompareByQuality(GameObject a, GameObject b)
        {
            Item itemA = a.GetComponent<InventoryItemElement>().TargetInventoryItem;
            Item itemB = b.GetComponent<InventoryItemElement>().TargetInventoryItem;

            int aQuality = itemA.Quality;
            int bQuality = itemB.Quality;
            return bQuality - aQuality;
        }

        int CompareByCraftingValue(GameObject a, GameObject b)
        {
            Item itemA = a.GetComponent<InventoryItemElement>().TargetInventoryItem;
            Item itemB = b.GetComponent<InventoryItemElement>().TargetInventoryItem;

            int aValue = itemA.CraftingValue;
            int bValue = itemB.CraftingValue;
            return bValue - aValue;
        }

        int CompareByItemCost(GameObject a, GameObject b)
        {
            Item itemA = a.GetComponent<InventoryItemElement>().TargetInventoryItem;
            Item itemB = b.GetComponent<InventoryItemElement>().TargetInventoryItem;

            int aValue = itemA.ItemCost;
            int bValue = itemB.ItemCost;
            return aValue - bValue;
        }

        int CompareByPrice(GameObject a, GameObject b)
        {
            Item itemA = a.GetComponent<InventoryItemElement>().TargetInventoryItem;
            Item itemB = b.GetComponent<InventoryItemElement>().TargetInventoryItem;

            // StorePrice is truncated to int before the compare, so prices such as 3.2 and 3.9
            // compare as equal.
            int aValue = (int)itemA.StorePrice;
            int bValue = (int)itemB.StorePrice;
            return bValue - aValue;
        }
    }
}
