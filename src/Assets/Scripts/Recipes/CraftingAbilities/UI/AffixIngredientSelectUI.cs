/*
 * Lets the player pick inventory items whose affix traits are added as inherent traits on a chosen
 * weapon. SetUI lists the matching items; each click toggles an item in affixMaterials and
 * rebuilds a preview on a throwaway copy shown in the detail panel. Confirm applies the traits to
 * the real item, removes the used items from inventory and closes the parent weapon selector.
 */
using System.Collections.Generic;
using UnityEngine;
using Synthesis.Traits;
using Synthesis.Recipes;
using Inventory;
using Inventory.UI;
using UnityEngine.UI;

namespace Synthesis.Affix.UI
{
    public class AffixIngredientSelectUI : MonoBehaviour
    {
        [SerializeField] RecipeRequirement hasAffixTraitRequirement;
        ItemDetailUI itemDetailUI;
        Item targetItem;
        List<Trait> originalInherents = new List<Trait>();
        List<Item> affixMaterials = new List<Item>();
        Item copy;

        [SerializeField] GeneralInventoryGridUI grid;
        [SerializeField] Button confirmButton;

        public void SetUI(Item item, ItemDetailUI itemDetailUI)
        {
            this.itemDetailUI = itemDetailUI;
            targetItem = item;
            originalInherents.AddRange(targetItem.InherentTraits);
            // IsSelected lets the grid mark items already in affixMaterials.
            grid.SetUI(hasAffixTraitRequirement.ReturnOnlyMatches(InventoryObject.Instance.ItemsInInventory), OnClick, IsSelected);
            confirmButton.onClick.AddListener(Confirm);
        }

        bool IsSelected(Item item)
        {
            return affixMaterials.Contains(item);
        }
        public void OnClick(InventoryItemElement element)
        {
            if (affixMaterials.Contains(element.TargetInventoryItem))
            {
                affixMaterials.Remove(element.TargetInventoryItem);
                element.UnSelect();
                SetDetail();
            }
            else
            {
                // Caps the weapon at four inherent traits in total, e.g. a weapon with 3 inherents
                // accepts one material; deselecting is never capped.
                if (affixMaterials.Count + originalInherents.Count < 4)
                {
                    element.Select();
                    affixMaterials.Add(element.TargetInventoryItem);
                    SetDetail();
                }
            }
        }

        private void SetDetail()
        {
            // The previous preview is destroyed and a fresh copy of the target gets every selected
            // affix trait, so the real item is untouched until Confirm.
            Destroy(copy);
            copy = Instantiate(targetItem);
            foreach (Item item in affixMaterials)
            {
                copy.InherentTraits.Add(item.AffixTrait);
            }
            itemDetailUI.SetUI(copy);
        }

        private void Confirm()
        {
            Destroy(copy);
            foreach (Item item in affixMaterials)
            {
                targetItem.InherentTraits.Add(item.AffixTrait);
                InventoryObject.Instance.RemoveItem(item);
            }
            // This UI is spawned as a child of AffixWeaponSelectUI, so destroying that object
            // removes this one too.
            Destroy(GetComponentInParent<AffixWeaponSelectUI>().gameObject);
        }
    }
}
