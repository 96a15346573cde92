/*
 * Shows the finished item. Continue, from its button or the Enter key, closes five menus and opens
 * a new recipe selection screen.
 */
using UnityEngine;
using UnityEngine.UI;

using AdventureParty.UI;
using Inventory.UI;

using Library.UI;

namespace Synthesis.Recipes.UI {
  public class FinalResultUI : MonoBehaviour {
    [SerializeField]
    private ItemDetailUI detailUI;
    [SerializeField]
    private GameObject recipeSelectUI;
    [SerializeField]
    private Button continueButton;
    private void Awake() {
      continueButton.onClick.AddListener(Continue);
    }
    public void SetUI(Item finalItem) {
      detailUI.SetUI(finalItem);
    }

    private void Update() {
      if (Input.GetKeyDown(KeyCode.Return)) {
        Continue();
      }
    }
    
    private void Continue() {
      // Closes five menus back along the crafting flow before the new recipe selection screen is
      // opened.
      EscapeToBack.BackMultipleMenus(5);
      Instantiate(recipeSelectUI);
    }
  }
}
