/*
 * Shows a recipe's result item, how many it makes, and each ingredient requirement in a fixed set
 * of requirement slots. UpdateUI runs at Start and can be called again after CurrentRecipe
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using AdventureParty;

using Library.Localization;
using AdventureParty.UI;
using Inventory.UI;

namespace Synthesis.Recipes.UI {
  public class RecipeViewer : MonoBehaviour {
    [SerializeField]
    private Recipe currentRecipe;
    public Recipe CurrentRecipe {
      get => currentRecipe;
      set => currentRecipe = value;
    }
    [SerializeField]
    private Sprite defaultTargetSprite;
    [SerializeField]
    private Text quantityField;
    [SerializeField]
    private ItemDetailUI itemDetailUI;
    [SerializeField]
    private List<IngredientRequirementUI> ingredientRequirements;

    private void Start() {
      UpdateUI();
    }
    public void UpdateUI() {
      // Update Target Element
      if (CurrentRecipe != null) {
        itemDetailUI.gameObject.SetActive(true);
        itemDetailUI.SetUI(currentRecipe.ResultingItem);
        quantityField.text = GlobalLocalize.Localize("menu.quantityCrafted") + CurrentRecipe.ItemsProduced.ToString();
      } else {
        itemDetailUI.gameObject.SetActive(false);
        itemDetailUI.SetUI((Synthesis.Item)null);
      }

      // Update Requirement Elemenets
      for (int i = 0; i < ingredientRequirements.Count; i++) {
        // Slots beyond the recipe's requirement count are cleared with null and a quantity of 0.
        // Requirements beyond the slot count are not shown.
        if (CurrentRecipe == null || i >= CurrentRecipe.Requirements.Count) {
          ingredientRequirements[i].SetUI(null, 0);
          continue;
        }
        ingredientRequirements[i].SetUI(CurrentRecipe.Requirements[i].Requirement, CurrentRecipe.Requirements[i].Quantity);
      }
    }
  }
}
