/*
 * Holds the state of one synthesis in progress: the recipe, its ingredients, and an ordered
 * crafting stack of chosen items and crafting abilities. It also keeps the colour totals, quality,
 * cost budget and bonuses that the stack produces. Calculate rebuilds those figures from zero by
 * replaying the stack in order. AddOrRemoveItem and RemoveStackItem change the stack and report
 * moved items back to CraftingSynergyUI, so SynergyUI must be set before they run. MakeAResultItem
 * then copies the recipe's result and applies the totals, threshold-based inherent traits,
 * ingredient traits and time traits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Library.Localization;
using AdventureParty.UI;
using Inventory.UI;

using Synthesis.Recipes.UI;
using Synthesis.Recipes.CraftingAbilities;
using Synthesis.Traits;

namespace Synthesis.Recipes {
  public class SynthesisItem {
    private Recipe recipe;
    public Recipe Recipe {
      get => recipe;
      set => recipe = value;
    }
    private List<Item> ingredients = new List<Item>();
    private int redAmount;
    private int blueAmount;
    private int yellowAmount;
    private int purpleAmount;
    public int RedAmount {
      get => redAmount;
      set => redAmount = value;
    }
    public int BlueAmount {
      get => blueAmount;
      set => blueAmount = value;
    }
    public int YellowAmount {
      get => yellowAmount;
      set => yellowAmount = value;
    }
    public int PurpleAmount {
      get => purpleAmount;
      set => purpleAmount = value;
    }
    private int abilityQuality;
    private int ingredientQuality;
    private int cost;
    private int craftingValueBonus;
    private int bonusItems;
    public int AbilityQuality {
      get => abilityQuality;
      set => abilityQuality = value;
    }
    public int IngredientQuality {
      get => ingredientQuality;
      set => ingredientQuality = value;
    }
    /// <summary>
    /// Sum of AbilityQuality and IngredientQuality. MakeAResultItem caps it at Item.MAXQUALITY.
    /// </summary>
    public int Quality => AbilityQuality + IngredientQuality;
    public int Cost {
      get => cost;
      set => cost = value;
    }
    public int CraftingValueBonus {
      get => craftingValueBonus;
      set => craftingValueBonus = value;
    }
    public List<Item> Ingredients {
      get => ingredients;
      set => ingredients = value;
    }
    private List<Traits.Trait> inheritedTraits = new List<Traits.Trait>();
    public List<Traits.Trait> InheritedTraits {
      get => inheritedTraits;
      set => inheritedTraits = value;
    }
    public int BonusItems {
      get => bonusItems;
      set => bonusItems = value;
    }
    /// <summary>
    /// Order matters: Calculate replays entries in this order, so a crafting ability sees the
    /// totals built by the entries before it. Removing an entry also drops everything after it.
    /// </summary>
    private List<UnityEngine.Object> craftingStack = new List<UnityEngine.Object>();

    /// <summary>
    /// Budget that ClearStats copies into CostRemaining. CraftingSynergyUI overwrites it from the
    /// player's crafting level.
    /// </summary>
    private int maxCost = 999;
    public int MaxCost {
      get => maxCost;
      set => maxCost = value;
    }
    private int costRemaining;
    public int CostRemaining {
      get => costRemaining;
      set => costRemaining = value;
    }

    /// <summary>
    /// Resets all stats, replays the stack, then turns IngredientQuality into an average. A
    /// previewItem lets the UI show figures for a hypothetical change without touching
    /// craftingStack.
    /// </summary>
    public void Calculate(UnityEngine.Object previewItem = null) {
      bool isOnlyCalcPreviewItem = false;
      int count = ingredients.Count;
      // The divisor is the full ingredient count, not the stack length. An ingredient that is not
      // yet stacked still counts, and it is plus one for a preview item that is not already
      // stacked.
      if (!craftingStack.Contains(previewItem) && previewItem != null) count += 1;
      else if (previewItem != null) isOnlyCalcPreviewItem = true;

      List<UnityEngine.Object> stackToUse = new List<UnityEngine.Object>(craftingStack);
      if (previewItem != null) stackToUse.Add(previewItem);

      ClearStats();

      foreach(UnityEngine.Object stackItem in stackToUse) {
        // When the preview item is already in the stack, replay stops at its first position. The
        // result then shows the stats from only the entries before it. For a stack [A, B, C]
        // previewing B, only A is applied.
        if (previewItem == stackItem && isOnlyCalcPreviewItem) break;
        CalculateStackItem(stackItem);
      }

      if (count == 0) {
        IngredientQuality = 0;
        return;
      }

      // Integer division: qualities 30 and 45 with a count of 2 give 37.
      IngredientQuality /= count;
    }

    private CraftingSynergyUI synergyUI;
    public CraftingSynergyUI SynergyUI {
      get => synergyUI;
      set => synergyUI = value;
    }

    /// <summary>
    /// A second click on the same entry removes it, along with every entry after it, through
    /// RemoveStackItem.
    /// </summary>
    public void AddOrRemoveItem(UnityEngine.Object stackItem) {
      if (craftingStack.Contains(stackItem)) RemoveStackItem(stackItem);
      else {
        Item item = stackItem as Item;
        craftingStack.Add(stackItem);
        // Only Items leave the unused pool, so a crafting ability never affects the Continue
        // check.
        if (item != null) {
          // Don't decrement if crafting ability
          synergyUI.RemoveUnusedItem(item);
        }
        Calculate();
      }
    }

    private void CalcOnlyNewItem(UnityEngine.Object stackItem) {
      CalculateStackItem(stackItem);
    }

    private void CalculateStackItem(UnityEngine.Object stackItem) {
      Item item = stackItem as Item;
      CraftingAbility craftingAbility = stackItem as CraftingAbility;
      if (item != null) {
        // Cost is subtracted before the check. With MaxCost 25 and items costing 10 then 20, the
        // second item leaves CostRemaining at -5 and adds nothing. Every later item is skipped
        // too, since the balance only falls further.
        CostRemaining -= item.ItemCost;
        if (CostRemaining < 0) return;
        IngredientQuality += item.Quality;
        // An item flagged with several colours adds its full CraftingValue to each of those
        // totals.
        RedAmount += (item.CraftingTypes & Item.CraftingType.Red) == 0 ? 0 : item.CraftingValue;
        BlueAmount += (item.CraftingTypes & Item.CraftingType.Blue) == 0 ? 0 : item.CraftingValue;
        YellowAmount += (item.CraftingTypes & Item.CraftingType.Yellow) == 0 ? 0 : item.CraftingValue;
        PurpleAmount += (item.CraftingTypes & Item.CraftingType.Purple) == 0 ? 0 : item.CraftingValue;
      }
      if (craftingAbility != null) {
        // The ability receives this object and can change any total, using whatever the earlier
        // entries have built up.
        craftingAbility.ApplyCraftingAbility(this, synergyUI);
      }
    }

    /// <summary>
    /// Removes the given entry and everything stacked after it. Each removed Item goes back to the
    /// unused pool and each removed ability is undone, and then Calculate rebuilds the stats from
    /// what remains.
    /// </summary>
    public void RemoveStackItem(UnityEngine.Object stackItem) {
      int index = craftingStack.FindIndex(si => si == stackItem);
      for (int i = index; i < craftingStack.Count; i++){
        Item item = craftingStack[i] as Item;
        if (item != null) synergyUI.AddUnusedItem(item);
      }
      for (int i = index; i < craftingStack.Count; i++) (craftingStack[i] as CraftingAbility)?.UndoCraftingAbility(this, synergyUI);
      craftingStack.RemoveRange(index, craftingStack.Count - index);
      Calculate();
    }


    public int IndexOfStackItem(UnityEngine.Object stackItem) {
      return craftingStack.IndexOf(stackItem);
    }

    /// <summary>
    /// ResetStack recalculates before the ingredients are added, so the stats reflect an empty
    /// stack until Calculate next runs.
    /// </summary>
    public void IngredientsAsStack() {
      ResetStack();
      craftingStack.AddRange(ingredients);
    }

    public void ResetStack() {
      craftingStack.Clear();
      // calculate here so that the preview updates on type select
      Calculate();
    }

    /// <summary>
    /// Also restores CostRemaining to the full MaxCost and has the UI restore its assistant index,
    /// since every Calculate begins here.
    /// </summary>
    public void ClearStats() {
      IngredientQuality = 0;
      AbilityQuality = 0;
      RedAmount = 0;
      BlueAmount = 0;
      YellowAmount = 0;
      PurpleAmount = 0;
      Cost = 0;
      CraftingValueBonus = 0;
      BonusItems = 0;
      CostRemaining = MaxCost;
      SynergyUI?.ResetAssistant();
    }

    /// <summary>
    /// Works on a copy made with Instantiate, so the recipe's own item asset is left untouched. The
    /// caller's traits replace the copy's Traits.
    /// </summary>
    public Item MakeAResultItem(List<Traits.Trait> traits) {
      Item result = UnityEngine.Object.Instantiate(recipe.ResultingItem);
      result.CraftingValue += CraftingValueBonus;
      result.Traits.Clear();
      if (traits != null) result.Traits.AddRange(traits);
      
      // Inherent Traits
      result.InherentTraits.Clear();
      // Each option reads only the one colour total its RequiredCraftingType equals. A combined
      // flag mask matches none of the four checks, so traitValue stays 0.
      foreach (Recipe.InherentTraitOption option in recipe.InherentTraits) {
        int traitValue = 0;
        if (option.RequiredCraftingType == Item.CraftingType.Red) traitValue += redAmount;
        if (option.RequiredCraftingType == Item.CraftingType.Blue) traitValue += blueAmount;
        if (option.RequiredCraftingType == Item.CraftingType.Yellow) traitValue += yellowAmount;
        if (option.RequiredCraftingType == Item.CraftingType.Purple) traitValue += purpleAmount;
        // Scans from the last threshold down and takes the highest index whose threshold is
        // reached. With thresholds [5, 10] and a value of 7, index 0 is chosen. A null result at
        // that index adds no trait.
        for (int i = option.ValueThresholds.Count - 1; i >= 0; i--) {
          if (option.ValueThresholds[i] <= traitValue) {
            Traits.Trait trait = option.InherentResults[i];
            if (trait == null) break;
            result.InherentTraits.Add(trait);
            break;
          }
        }
      }

      // Set Stats
      result.Quality = Mathf.Min(Item.MAXQUALITY, Quality);
      // The crafting discount Cost lowers the item's cost, never below 0: a cost of 8 with a
      // discount of 12 gives 0.
      result.ItemCost = Mathf.Max(0, result.ItemCost - Cost);

      // Apply Ingredient Affixes
      foreach (Item ingredient in ingredients) {
        // Uses the recipe's Ingredients list, not the crafting stack, so every ingredient's traits
        // apply whether it was stacked or not.
        List<Traits.Trait> traitList = new List<Traits.Trait>();
        traitList.AddRange(ingredient.InherentTraits);
        traitList.AddRange(ingredient.Traits);
        foreach (Traits.Trait t in traitList) {
          ISynthesisIngredientTrait ingredientTrait = t as ISynthesisIngredientTrait;
          if (ingredientTrait != null) ingredientTrait.ModifySynthesisItem(result);
        }
      }

      // Time Traits
      foreach (Traits.Trait t in result.InherentTraits) {
        ISynthesisTimeTrait timeTrait = t as ISynthesisTimeTrait;
        if (timeTrait != null) timeTrait.ModifyItem(result);
      }
      // Time traits run last, inherent ones first, so they see the item after every other change
      // above.
      foreach (Traits.Trait t in result.Traits) {
        ISynthesisTimeTrait timeTrait = t as ISynthesisTimeTrait;
        if (timeTrait != null) timeTrait.ModifyItem(result);
      }

      return result;
    }
  }
}
