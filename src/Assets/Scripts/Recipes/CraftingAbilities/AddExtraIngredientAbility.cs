/*
 * Adds one extra ingredient to a synthesis. Applying opens a selection panel under the synergy UI,
 * and the item chosen there is added both to the synergy UI and to the synthesis item's ingredient
 * list. The item, the synergy UI and the chosen ingredient are kept in fields so the selection
 * callback, undo and the escape handler can reach them later. Apply must run before undo or back,
 * because those read the stored references.
 */
using Inventory.UI;
using Library.UI;
using Synthesis.Recipes.CraftingAbilities.UI;
using Synthesis.Recipes.UI;
using UnityEngine;

namespace Synthesis.Recipes.CraftingAbilities
{
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/AddExtraIngredientAbility")]
    public class AddExtraIngredientAbility : CraftingAbility
    {
		[SerializeField] private GameObject extraIngedientSelectionUIPrefab = null;
		[SerializeField] private RecipeRequirement requiredItemType = null;
        private GameObject instance;
        SynthesisItem storedSynthesisItem;
        CraftingSynergyUI storedSynergy;
        Item storedItem;

        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            // Once an ingredient has been chosen, applying again returns here. No second selection
            // panel opens until undo or back clears storedItem.
            if(storedItem != null)
            {
                return;
            }
            instance = Instantiate(extraIngedientSelectionUIPrefab, synergyUI.transform);
            instance.GetComponent<ExtraIngredientSelectionUI>().SetUI(requiredItemType, item, ItemSelectCallback);
            storedSynthesisItem = item;
            storedSynergy = synergyUI;
            // Pressing escape on the synergy UI runs OnBack, which clears the choice and removes
            // this subscription.
            var backScript = synergyUI.GetComponent<EscapeToBack>();
            backScript.OnEscape += OnBack;
        }

        private void ItemSelectCallback(InventoryItemElement item)
		{
            Destroy(instance);
            storedSynergy.AddNewIngredient(item.TargetInventoryItem, true);
            storedSynthesisItem.Ingredients.Add(item.TargetInventoryItem);
            storedItem = item.TargetInventoryItem;
        }

        public override void UndoCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.UndoCraftingAbility(item, synergyUI);
            storedSynergy.RemoveUnusedItem(storedItem);
            storedSynthesisItem.Ingredients.Remove(storedItem);
            storedItem = null;
        }

        private void OnBack()
        {
            storedItem = null;
            var backScript = storedSynergy.GetComponent<EscapeToBack>();
            backScript.OnEscape -= OnBack;
        }
    }
}
