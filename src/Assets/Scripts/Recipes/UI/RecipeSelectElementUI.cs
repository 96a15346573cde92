/*
 * Fills one recipe row with the result's localized name, how many copies of the result the
 * inventory already holds, and whether every requirement can be met. Exactly one of the craftable
 * and cannot-craft icons is turned off, and the one-step icon is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.UI
{
    public class RecipeSelectElementUI : MonoBehaviour
    {
        [SerializeField] Image CraftableIcon = null;
        [SerializeField] Image CannotCraftIcon = null;
        [SerializeField] Image OneStepRemovedCraftable = null;
        [SerializeField] Text NameField = null;
        [SerializeField] Text QuantityField = null;

        public void SetUI(Recipe recipe)
        {
            NameField.GetComponent<I2.Loc.Localize>().Term = recipe.ResultingItem.NameKey;
            var quantity = 0;
            foreach (var item in Inventory.InventoryObject.Instance.ItemsInInventory)
            {
                // Every inventory item that shares the result's name key counts toward the shown
                // quantity.
                if(item.NameKey == recipe.ResultingItem.NameKey)
                {
                    quantity += 1;
                }
            }
            QuantityField.text = "x" + quantity.ToString();
            OneStepRemovedCraftable.enabled = false;
            var canCraftRecipe = true;
            foreach (var req in recipe.Requirements)
            {
                // For example, a requirement of 2 with only 1 matching item marks the recipe
                // uncraftable, and the loop stops at the first unmet requirement.
                if(req.Quantity > req.Requirement.ReturnOnlyMatches(Inventory.InventoryObject.Instance.ItemsInInventory).Count)
                {
                    canCraftRecipe = false;
                    break;
                }
            }
            // Icons are only turned off here, never back on, so the visible state depends on both
            // starting enabled.
            if (canCraftRecipe)
            {
                CannotCraftIcon.enabled = false;
            }
            else
            {
                CraftableIcon.enabled = false;
            }
        }
    }
}
