/*
 * Handles the final step of a synthesis. It lists the traits from the ingredients plus any
 * inherited traits, lets the player pick up to three, and rebuilds a preview item after each
 * change. Continue runs from the button, or from Return when this panel is the newest
 * escape-to-back UI. It removes and destroys the ingredients, rests the party for the recipe's
 * hours, and adds ItemsProduced plus BonusItems result items to the inventory, passing each to a
 * completed-item panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Synthesis.Traits;
using UnityEngine.SceneManagement;
using System;
using Inventory.UI;

namespace Synthesis.Recipes.UI
{
    public class TraitUI : MonoBehaviour
    {
        /// <summary>
        /// Holds the chosen traits in selection order, capped at three by SelectOrUnSelectTrait.
        /// </summary>
        List<Trait> currentTraits = new List<Trait>();
        private List<Trait> CurrentTraits { get { return currentTraits; } set { currentTraits = value; } }

        Recipe recipe;
        SynthesisItem currentItem;
        [SerializeField] Text traitDescriptionField = null;
        [SerializeField] Transform traitElementParent = null;
        [SerializeField] GameObject traitElementPrefab = null;
        [SerializeField] ItemDetailUI detailUI = null;

        Item newItem;
        [SerializeField] GameObject completedItemUIPrefab = null;
        [SerializeField] Button continueButton = null;

        public void SetUI(Recipe _recipe, SynthesisItem _currentItem)
        {
            recipe = _recipe;
            currentItem = _currentItem;
            var backScript = GetComponent<Library.UI.EscapeToBack>();
            // Pressing escape clears the chosen traits.
            backScript.OnEscape += OnBack;
            MakeTraitList();
            PreviewItem();
            continueButton.onClick.AddListener(Continue);
        }

        void MakeTraitList()
        {
            List<Trait> options = new List<Trait>();
            foreach (var ingred in currentItem.Ingredients)
            {
                options.AddRange(ingred.Traits);
            }
            // Ingredient traits are combined first, and inherited traits are appended afterwards,
            // so they skip TraitCombining. Duplicates are then removed across the whole list.
            var combinedOptions = Trait.TraitCombining(options);
            if(currentItem.InheritedTraits != null)
			{
                combinedOptions.AddRange(currentItem.InheritedTraits);
			}
            combinedOptions = Trait.RemoveDuplicates(combinedOptions);

            foreach (var trait in combinedOptions)
            {
                var instance = Instantiate(traitElementPrefab, traitElementParent);
                instance.GetComponent<TraitUIElement>().SetUI(trait);
                var script = instance.GetComponent<TraitUIElement>();
                // Each handler captures its own trait, because foreach gives a fresh variable per
                // iteration.
                script.OnClickEvents += () =>
                {
                    SelectOrUnSelectTrait(trait);
                };
                instance.GetComponentInChildren<Library.UI.OnHoverGeneric>().OnHoverEvents += () =>
                {
                    OnElementHover(trait);
                };
            }
        }

        void OnElementHover(Trait trait)
        {
            traitDescriptionField.GetComponent<I2.Loc.Localize>().Term = trait.DescriptionKey;
        }

        void SelectOrUnSelectTrait(Trait trait)
        {
            // Clicking a chosen trait removes it, and clicking another adds it only while fewer
            // than three are chosen. Otherwise the click changes nothing but still refreshes the
            // preview.
            if (CurrentTraits.Contains(trait))
            {
                CurrentTraits.Remove(trait);
            }
            else if (CurrentTraits.Count < 3)
            {
                CurrentTraits.Add(trait);
            }
            PreviewItem();
        }

        void PreviewItem()
        {
            // The previous preview item is destroyed before a new one is built, so each refresh
            // does not leave an extra Item object behind.
            Destroy(newItem);
            newItem = currentItem.MakeAResultItem(CurrentTraits);
            detailUI.SetUI(newItem);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Return only continues when this panel is the newest UI tracked by EscapeToBack,
                // so a panel opened on top does not trigger it.
                if (Library.UI.EscapeToBack.newestUiObject == gameObject)
                {
                    Continue();
                }
            }
        }

        void Continue()
        {
			foreach (var mat in currentItem.Ingredients)
			{
				// Ingredients are removed from the inventory list before they are destroyed, so
				// the inventory holds no destroyed references.
				Inventory.InventoryObject.Instance.ItemsInInventory.Remove(mat);
                Destroy(mat);
			}
            AdventureParty.PlayerParty.Instance.Rest(recipe.HoursSpent);
            var instance = Instantiate(completedItemUIPrefab, transform.parent);
            // For example, ItemsProduced of 1 with BonusItems of 2 makes three separate result
            // items, each built from the same chosen traits and passed to the same completed-item
            // panel.
            for (var i = 0; i < recipe.ItemsProduced + currentItem.BonusItems; i++)
			{
                var item = currentItem.MakeAResultItem(CurrentTraits);
                instance.GetComponent<FinalResultUI>().SetUI(item);
                Inventory.InventoryObject.Instance.ItemsInInventory.Add(item);
            }
        }

        void OnBack()
        {
            currentTraits.Clear();
        }
    }
}
