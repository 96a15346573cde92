/*
 * After paying colour costs, lets the player pick another item with at least one inherent trait
 * and then one of its inherent traits, which is added to the crafted item's InheritedTraits. Apply
 * opens the item list, ItemSelectCallback swaps it for a trait view, SelectTrait records the
 * choice, and UndoCraftingAbility or an escape press clears it. The selection state lives in
 * fields of the ScriptableObject asset, so it is shared by every use of that asset and lasts
 * between crafts.
 */
using Synthesis.Recipes.UI;
using Synthesis.Recipes.CraftingAbilities.UI;
using Synthesis.Traits;
using System.Collections.Generic;
using UnityEngine;

namespace Synthesis.Recipes.CraftingAbilities
{
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/InheritInherentAbility")]
    public class InheritInherentAbility : CraftingAbility
    {
        [SerializeField] GameObject extraIngedientSelectionUIPrefab;
        [SerializeField] RecipeRequirement requiredItemType;
        [SerializeField] GameObject inherentSelectUI;
        Transform parentForNewUI;
        GameObject instance;
        CraftingSynergyUI storedSynergy;
        SynthesisItem storedItem;

        Trait traitSelected;

        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            if (traitSelected != null) return; //Doing this here to prevent additional selects from occuring when undoing abilities after one has been made
            storedSynergy = synergyUI;
            parentForNewUI = synergyUI.transform;

            // Works on a copy of the requirement asset so setting MinimumInherents leaves the
            // serialized original unchanged.
            RecipeRequirement requirement = Instantiate(requiredItemType);
            requirement.MinimumInherents = 1;
            // The list is parented under the synergy UI and reports the picked item through
            // ItemSelectCallback.
            instance = Instantiate(extraIngedientSelectionUIPrefab, parentForNewUI);
            instance.GetComponent<ExtraIngredientSelectionUI>().SetUI(requirement, item, ItemSelectCallback);
            storedItem = item;
            // OnBack clears the pending choice on escape and then unsubscribes itself.
            storedSynergy.GetComponent<Library.UI.EscapeToBack>().OnEscape += OnBack;
        }

        private void ItemSelectCallback(Inventory.UI.InventoryItemElement item)
        {

            Destroy(instance);
            instance = Instantiate(inherentSelectUI, parentForNewUI);
            instance.GetComponentInChildren<Inventory.UI.ItemDetailUI>().SetUI(item.TargetInventoryItem);
            TraitUIElement[] elements = instance.GetComponentsInChildren<TraitUIElement>();
            for (int i = 0; i < elements.Length; i++)
            {
                TraitUIElement element = elements[i];
                Debug.Log(element.name);
                // Only inherent trait elements get a click handler; element is declared inside the
                // loop body, so each lambda captures its own element.
                if (element.Inherent)
                {
                    element.OnClickEvents += () =>
                    {
                        SelectTrait(element.TargetTrait);
                        Debug.Log(element.TargetTrait);
                    };

                }
            }
        }

        public override void UndoCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.UndoCraftingAbility(item, synergyUI);
            // Removes the trait chosen in SelectTrait from the item stored at Apply time, not from
            // the item argument.
            storedItem.InheritedTraits.Remove(traitSelected);
            traitSelected = null;

        }

        private void SelectTrait(Trait trait)
        {
            Destroy(instance);
            storedItem.InheritedTraits.Add(trait);
            traitSelected = trait;
        }

        private void OnBack()
        {
            traitSelected = null;
            storedSynergy.GetComponent<Library.UI.EscapeToBack>().OnEscape -= OnBack;
        }
    }
}
