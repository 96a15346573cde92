/*
 * Runs ingredient picking for one recipe. StartUI sets up one toggle per requirement slot and
 * zeroes the per-slot counts, then after a frame it draws the preview and opens slot 0. Each
 * category lists the unequipped inventory items that match its slot's requirement. Clicking an
 * item selects or deselects it and updates the slot count, the toggle text and the SynthesisItem's
 * ingredients. When the total selected equals the sum of all required quantities, a crafting
 * synergy panel opens on top with the recipe and the SynthesisItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Library.UI;
using Inventory;
using UnityEngine.SceneManagement;
using Inventory.UI;
using System;
using UnityEngine.UI;
using System.Linq;

namespace Synthesis.Recipes.UI
{
    public class IngredientSelectionUI : MonoBehaviour
    {
        [SerializeField] private List<IngredientRequirementToggle> toggles;
        [SerializeField] SynthesisItemPreviewUI targetItemPreview = null;

        [SerializeField] GeneralInventoryGridUI grid = null;
        [SerializeField] private GameObject craftingSynergyUI;
        [SerializeField] private SearchBar searchBar;
        private List<GameObject> currentIngredientList = new List<GameObject>();
        private List<Item> selectedIngredients = new List<Item>();
        /// <summary>
        /// Counts the items picked for each requirement slot, keyed by slot index, with an entry
        /// for every toggle including unused slots.
        /// </summary>
        private Dictionary<int, int> selectedIngredientCategories = new Dictionary<int, int>();
        /// <summary>
        /// Records which slot each selected item was picked for, so deselecting lowers the right
        /// count even while another category is shown.
        /// </summary>
        private Dictionary<Item, int> selectedIngredientCategoryOf = new Dictionary<Item, int>();
        public SynthesisItem SynthesisItem { get{ return synthesisItem; } set { synthesisItem = value; } }

        private Recipe recipe;
        /// <summary>
        /// -1 means no category is active, which PopulateList sets when the slot has no
        /// requirement.
        /// </summary>
        private int currentCategoryIndex = -1;

        SynthesisItem synthesisItem = new SynthesisItem();

        public void StartUI(Recipe target)
        {
            recipe = target;
            SynthesisItem.Recipe = recipe;
            for (int i = 0; i < toggles.Count; i++)
            {
                if (i < recipe.Requirements.Count)
                {
                    toggles[i].SetUI(recipe.Requirements[i].Requirement, i, recipe.Requirements[i].Quantity);
                }
                else
                {
                    toggles[i].SetUI(null, i, 0);
                }
                // Dictionary.Add throws on an existing key, so calling StartUI twice on one
                // instance would throw here.
                selectedIngredientCategories.Add(i, 0);
            }
            StartCoroutine(delayedUiStart());

        }

        private System.Collections.IEnumerator delayedUiStart()
        {
            // Drawing the preview and the first category is deferred to the end of the frame in
            // which StartUI ran.
            yield return new WaitForEndOfFrame();
            targetItemPreview.SetUI(SynthesisItem);
            SwitchCategory(0);
        }

        public void SwitchCategory(int index)
        {
            currentCategoryIndex = index;
            // The index is stored even when it is out of range, and in that case the list is not
            // rebuilt, so the previous items stay on screen.
            if (recipe == null || recipe.Requirements.Count <= index)
            {
                return;
            }
            PopulateList(recipe.Requirements[index].Requirement, currentCategoryIndex);
            // Clearing the search bar keeps filter text from the previous category from applying
            // to the new list.
            searchBar.Clear();
        }

        private void PopulateList(RecipeRequirement category, int index)
        {
            foreach (GameObject g in currentIngredientList)
            {
                Destroy(g);
            }
            currentIngredientList.Clear();
            if (category == null)
            {
                currentCategoryIndex = -1;
                return;
            }
            var matchingItems = new List<Item>();
            foreach (var item in InventoryObject.Instance.ItemsInInventory)
            {
                // Items the party has equipped are left out of the list, so they cannot be picked
                // as ingredients.
                if (category.Matches(item) && !AdventureParty.PlayerParty.Instance.ItemIsEquipped(item))
                {
                    matchingItems.Add(item);
                }
            }
            // The grid gets a click handler that selects, a check that marks already chosen items,
            // and an inspect handler that updates the preview.
            grid.SetUI(matchingItems, SelectIngredient, IsSelected, InspectIngredient);
        }

        bool IsSelected(Item item)
        {
            return selectedIngredients.Contains(item);
        }

        public void SelectIngredient(InventoryItemElement item)
        {
            // Clicking an item that is already selected deselects it, using its recorded slot even
            // if another category is currently shown.
            if (selectedIngredients.Contains(item.TargetInventoryItem))
            {
                int category = selectedIngredientCategoryOf[item.TargetInventoryItem];
                selectedIngredients.Remove(item.TargetInventoryItem);
                selectedIngredientCategories[category]--;
                SynthesisItem.Ingredients.Remove(item.TargetInventoryItem);
                item.Toggle();
                toggles[category].UpdateText(selectedIngredientCategories[category], recipe.Requirements[category].Quantity);
                return;
            }

            else if (selectedIngredientCategories.ContainsKey(currentCategoryIndex)&& selectedIngredientCategories[currentCategoryIndex] == recipe.Requirements[currentCategoryIndex].Quantity)
			{
                // This branch is reached when the current slot already holds its full quantity,
                // and it ignores the click so a slot never exceeds its requirement.
                return;
			}

            item.Toggle();
            selectedIngredientCategories[currentCategoryIndex]++;
            toggles[currentCategoryIndex].UpdateText(selectedIngredientCategories[currentCategoryIndex], recipe.Requirements[currentCategoryIndex].Quantity);
            selectedIngredients.Add(item.TargetInventoryItem);
            selectedIngredientCategoryOf[item.TargetInventoryItem] = currentCategoryIndex;
            SynthesisItem.Ingredients.Add(item.TargetInventoryItem);
            // Sums the required quantities across all slots. For example, requirements of 2 and 3
            // give 5, so selecting the fifth item opens the synergy panel.
            var requirementTotal = 0;
            foreach (var requirementPair in recipe.Requirements)
            {
                requirementTotal += requirementPair.Quantity;
            }
            if (requirementTotal == selectedIngredients.Count)
            {
                var ui = Instantiate(craftingSynergyUI, transform);
                ui.GetComponent<CraftingSynergyUI>().SetUI(recipe, this, SynthesisItem);
                SynthesisItem.ResetStack();
            }
			else if(selectedIngredientCategories[currentCategoryIndex] == recipe.Requirements[currentCategoryIndex].Quantity)
			{
				// When a slot is full, the list moves to the next slot and wraps around. With
				// three requirements, filling slot 2 moves to slot 0.
				SwitchCategory((currentCategoryIndex + 1) % recipe.Requirements.Count);
			}
        }

        public void InspectIngredient(InventoryItemElement item)
		{
            // Previews the result as if the inspected item were used: the SynthesisItem is
            // recalculated with that item and the preview is redrawn from it.
            synthesisItem.IngredientsAsStack();
            SynthesisItem.Calculate(item.TargetInventoryItem);
            targetItemPreview.SetUI(SynthesisItem);
		}
    }
}
