/*
 * Lists inventory items that meet a recipe requirement, minus those already used as ingredients,
 * and reports the one the player picks through a callback while a separate inspect action fills
 * the detail panel. Update filters the list each time the search text changes, matching against
 * item and trait keys. SetUI has to run before the list is built, since it stores the callback
 * that PopulateList hands to each element.
 */
using System.Collections.Generic;
using UnityEngine;
using Inventory;
using Inventory.UI;
using I2.Loc;
using UnityEngine.UI;
using Synthesis.Traits;

namespace Synthesis.Recipes.CraftingAbilities.UI
{
    public class ExtraIngredientSelectionUI : MonoBehaviour
    {
        [SerializeField] Transform ingredientElementParent;
        [SerializeField] GameObject ingredientListElementPrefab;
        System.Action<InventoryItemElement> IngredientSelectCallback;
        List<GameObject> currentIngredientList = new List<GameObject>();
        [SerializeField] InputField searchBar;

        string lastFrameSearch = "";

        [SerializeField] ItemDetailUI detailUI;
        List<Item> ingredients;
        public void SetUI(RecipeRequirement requirement, SynthesisItem synthesisItem, System.Action<InventoryItemElement> Callback)
        {
            // The cast to Synthesis.Item selects that overload for the null value, clearing the
            // detail panel.
            detailUI.SetUI((Synthesis.Item)null);
            // Combined with +=, so calling SetUI again adds another listener rather than replacing
            // the first.
            IngredientSelectCallback += Callback;
            Debug.Log(synthesisItem.Ingredients.Count);
            PopulateList(requirement, synthesisItem.Ingredients);
        }

        private void Update()
        {
            if (searchBar.isFocused)
            {
                // While the field is focused and still shows the placeholder text, its
                // localisation term is cleared.
                if (searchBar.text == "Search...")
                {
                    searchBar.GetComponent<Localize>().Term = "";
                }
            }

            //Search field
            if (searchBar.text != "Search..." && searchBar.text != lastFrameSearch)
            {
                // Filtering runs only when the text differs from the last filtered text, so it
                // happens once per edit rather than every frame; lastFrameSearch starts empty, so
                // nothing is hidden until the text changes.
                lastFrameSearch = searchBar.text;
                foreach (GameObject g in currentIngredientList)
                {
                    Item item = g.GetComponent<InventoryItemElement>().TargetInventoryItem;
                    // Case-sensitive substring match on NameKey first, then on each trait's name
                    // and description keys; an empty search matches every item, so clearing the
                    // field shows them all.
                    if (item.NameKey.Contains(lastFrameSearch))
                    {
                        g.SetActive(true);
                    }
                    else
                    {
                        List<Trait> traitsInItem = new List<Trait>();
                        traitsInItem.AddRange(item.Traits);
                        traitsInItem.AddRange(item.InherentTraits);
                        bool traitMatches = false;
                        foreach (Trait t in traitsInItem)
                        {
                            if (t.NameKey.Contains(lastFrameSearch) || t.DescriptionKey.Contains(lastFrameSearch))
                            {
                                traitMatches = true;
                            }
                        }
                        g.SetActive(traitMatches);
                    }
                }
            }
        }



        public void PopulateList(RecipeRequirement category, List<Item> ignoreList = null)
        {
            currentIngredientList.Clear();
            foreach (Item item in InventoryObject.Instance.ItemsInInventory)
            {
                if (ignoreList != null)
                {
                    bool isIgnored = false;
                    
                    foreach (Item ignoredItem in ignoreList)
                    {
                        // Ignored items are skipped by instance identity, not by equivalence.
                        if (ignoredItem == item)
                        {
                            isIgnored = true;
                            break;
                        }
                    }
                    if (isIgnored) continue;
                    
                }
                if (category.Matches(item))
                {
                    GameObject g = Instantiate(ingredientListElementPrefab, ingredientElementParent);

                    // Each element gets the stored selection callback plus InspectIngredient for
                    // inspecting.
                    g.GetComponent<InventoryItemElement>().Set(item, IngredientSelectCallback, InspectIngredient);
                    currentIngredientList.Add(g);
                }
            }
        }

        public void InspectIngredient(InventoryItemElement item)
        {
            detailUI.SetUI(item.TargetInventoryItem);
        }
    }
}
