/*
 * Runs the synergy step of crafting. It lists the recipe's ingredients, lets the player add them
 * to or remove them from the SynthesisItem's crafting stack, and offers an assistant whose
 * unlocked crafting abilities can also be stacked. unusedIngredients holds the ingredients not yet
 * stacked, and SynthesisItem updates it through AddUnusedItem and RemoveUnusedItem. Continue
 * becomes available only when that pool is empty, and it opens the trait screen. SetUI must run
 * before the first Update, because Update reads unusedIngredients and CurrentItem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Synthesis.Recipes.CraftingAbilities;
using Synthesis.Recipes.CraftingAbilities.UI;

using AdventureParty.UI;
using Inventory.UI;

namespace Synthesis.Recipes.UI {
  public class CraftingSynergyUI : MonoBehaviour {
    private List<GameObject> ingredientElements = new List<GameObject>();
    private List<Item> unselectedItems = new List<Item>();
    private List<Item> selectedItems = new List<Item>();
    [SerializeField]
    private Transform ingredientElementParent;
    [SerializeField]
    private GameObject ingredientElementPrefab;
    [SerializeField]
    private Text itemCostField;
    [SerializeField]
    private SynthesisItemPreviewUI previewUI;
    [SerializeField]
    private CraftingAbilityUI abilityUI;
    /// <summary>
    /// Ingredients added with dynamic set to true. OnDisable removes them from
    /// CurrentItem.Ingredients.
    /// </summary>
    private List<Item> dynamicIngredients = new List<Item>();

    private IngredientSelectionUI previousUI;
    private Recipe currentRecipe;

    private SynthesisItem currentItem;
    public SynthesisItem CurrentItem {
      get => currentItem;
      set => currentItem = value;
    }

    /// <summary>
    /// The order matters: MaxCost is set before ClearStats copies it into CostRemaining, and
    /// SynergyUI is assigned first so that later stack changes can call back here.
    /// </summary>
    public void SetUI(Recipe _currentRecipe, IngredientSelectionUI _previousUI, SynthesisItem _currentItem) {
      currentRecipe = _currentRecipe;
      previousUI = _previousUI;
      CurrentItem = _currentItem;
      unselectedItems.AddRange(CurrentItem.Ingredients);
      // The budget is the crafting level plus 20, so level 5 allows 25 CP.
      CurrentItem.MaxCost = AdventureParty.PlayerParty.Instance.PlayerCraftingLevel + 20;
      CurrentItem.CostRemaining = CurrentItem.MaxCost;
      CurrentItem.SynergyUI = this;
      CurrentItem.ClearStats();
      PreviewUISet();

      // Created before any ingredient is added, because AddNewIngredient adds to it. Every
      // ingredient starts out unused.
      unusedIngredients = new List<Item>();
      for (int i = 0; i < CurrentItem.Ingredients.Count; i++) {
        AddNewIngredient(CurrentItem.Ingredients[i], false);
      }

      // Setup Continue Button
      continueButton.onClick.AddListener(Continue);
      // Hidden here. Update shows it once every ingredient has been stacked.
      continueButton.gameObject.SetActive(false);

      // Set assistant UI
      assistantList = AdventureParty.PlayerParty.Instance.UnlockedCharacters;
      // Drops the first unlocked character so that it is not offered as an assistant.
      assistantList.RemoveAt(0);
      // Keeps the grid alive after a choice so that ReturnToAssistantSelect can show it again.
      assistantGridSelect.DestroyOnSelect = false;
      assistantGridSelect.SetUI(assistantList, null, SelectAssistant);
      assistantSwapButton.onClick.AddListener(ReturnToAssistantSelect);
    }

    [SerializeField]
    private GameObject traitUIPrefab;
    [SerializeField]
    private CharacterGridSelect assistantGridSelect;
    [SerializeField]
    private Button assistantSwapButton;
    [SerializeField]
    private Button continueButton;
    private List<AdventureParty.AdventurePartyMember> assistantList;
    /// <summary>
    /// assistantIndex moves with SelectAssitant. originalAssistantIndex holds the grid choice, and
    /// ResetAssistant restores it on every ClearStats, so each recalculation returns to the chosen
    /// assistant.
    /// </summary>
    private int assistantIndex;
    private int originalAssistantIndex;
    
    /// <summary>
    /// Creates a list entry for the item and wires its button to toggle the item in the crafting
    /// stack. Both branches of the click handler make the same call.
    /// </summary>
    public void AddNewIngredient(Item item, bool dynamic = false) {
      GameObject ingredientElement = Instantiate(ingredientElementPrefab, ingredientElementParent);
      ingredientElements.Add(ingredientElement);
      ingredientElement.GetComponent<IngredientElementForSynergy>().SetUI(item, currentItem);
      ingredientElement.GetComponentInChildren<Button>().onClick.AddListener(delegate {
        if (unusedIngredients.Contains(item)) {
          AddOrRemoveItem(item);
        }
        else {
          AddOrRemoveItem(item);
        }
      });
      if (dynamic) dynamicIngredients.Add(item);
      unusedIngredients.Add(item);
    }
    public void RemoveIngredientFromPool(Item item) {
      unusedIngredients.Remove(item);
    }
    private void ClearDynamic() {
      foreach(Item item in dynamicIngredients) {
        currentItem.Ingredients.Remove(item);
      }
    }

    private List<Item> unusedIngredients;

    private void Update() {
      // For Continue
      if (unusedIngredients.Count == 0) {
        continueButton.gameObject.SetActive(true);
      }else{
        continueButton.gameObject.SetActive(false);
      }
      // Enter only counts when every ingredient is used and this panel is the newest open UI
      // object.
      if (Input.GetKeyDown(KeyCode.Return) && unusedIngredients.Count == 0 && Library.UI.EscapeToBack.newestUiObject == gameObject) {
        Continue();
      }
      itemCostField.text = "CP: " + CurrentItem.CostRemaining.ToString();
    }

    /// <summary>
    /// Opens the trait screen beside this panel, leaving it open. The same recipe and SynthesisItem
    /// go forward.
    /// </summary>
    private void Continue() {
      GameObject traitUIObject = Instantiate(traitUIPrefab, transform.parent);
      traitUIObject.GetComponent<TraitUI>().SetUI(currentRecipe, CurrentItem);
    }

    /// <summary>
    /// The preview is refreshed after every toggle, so it reflects the stack SynthesisItem just
    /// recalculated.
    /// </summary>
    private void AddOrRemoveItem(Item item) {
      CurrentItem.AddOrRemoveItem(item);
      previewUI.SetUI(CurrentItem);
    }

    public void AddUnusedItem(Item item) {
      unusedIngredients.Add(item);
    }

    public void RemoveUnusedItem(Item item) {
      unusedIngredients.Remove(item);
    }

    private void PreviewUISet() {
      previewUI.SetUI(CurrentItem);
    }

    private void UpdateItemPointField() {
      itemCostField.text = CurrentItem.CostRemaining.ToString();
    }
    
    /// <summary>
    /// Lists the abilities whose required friendship level is at or below the assistant's current
    /// level, and records the pick as the index to return to.
    /// </summary>
    private void SelectAssistant(AdventureParty.AdventurePartyMember assistant) {
      assistantIndex = assistantList.FindIndex(obj => obj == assistant);
      originalAssistantIndex = assistantIndex;
      List<CraftingAbility> unlockedAbilities = new List<CraftingAbility>();
      foreach (AdventureParty.AdventurePartyMember.CraftingAbilityUnlock unlock in assistant.AbilityUnlocks) {
        if (unlock.requiredFriendshipLevel <= assistant.FriendshipLevel) unlockedAbilities.Add(unlock.ability);
      }
      abilityUI.SetUI(unlockedAbilities, PreviewUISet, CurrentItem, assistant.FaceIcon);
    }

    public void SelectAssitant(int indexChange) {
      // The double modulo wraps in both directions: from index 0 with a change of -1 over 3
      // assistants, ((0 - 1) % 3 + 3) % 3 gives 2.
      assistantIndex = ((assistantIndex + indexChange) % assistantList.Count + assistantList.Count) % assistantList.Count;
      AdventureParty.AdventurePartyMember targetAssistant = assistantList[assistantIndex];
      List<CraftingAbility> unlockedAbilities = new List<CraftingAbility>();
      foreach (AdventureParty.AdventurePartyMember.CraftingAbilityUnlock unlock in targetAssistant.AbilityUnlocks) {
        if (unlock.requiredFriendshipLevel <= targetAssistant.FriendshipLevel) unlockedAbilities.Add(unlock.ability);
      }
      abilityUI.SetUI(unlockedAbilities, PreviewUISet, CurrentItem, targetAssistant.FaceIcon);
    }

    public void ResetAssistant() => assistantIndex = originalAssistantIndex;

    /// <summary>
    /// Clears the whole stack, which returns nothing to unusedIngredients, then shows the assistant
    /// grid again.
    /// </summary>
    private void ReturnToAssistantSelect() {
      CurrentItem.ResetStack();
      assistantGridSelect.gameObject.SetActive(true);
      abilityUI.HideAssistantElements();
      previewUI.SetUI(currentItem);
    }

    /// <summary>
    /// Runs on every disable, so dynamically added ingredients do not stay in the SynthesisItem.
    /// </summary>
    private void OnDisable() {
      ClearDynamic();
    }
  }
}
