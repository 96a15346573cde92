/*
 * Builds a recipe catalogue as a tree of assets. Each entry is either a Recipe or another
 * RecipeList, and every lookup walks that tree depth first in list order. GetRecipes flattens the
 * tree into one list, and the other methods search or reset SerializationId values across all
 * nested recipes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Synthesis.Recipes {
  [CreateAssetMenu(menuName = "Synthesis/RecipeList")]
  public class RecipeList : ScriptableObject {
    /// <summary>
    /// Entries that are neither a Recipe nor a RecipeList are skipped by every method below.
    /// </summary>
    [Tooltip("Can be a recipe or recipe list")]
    [SerializeField]
    private List<ScriptableObject> recipes;
    /// <summary>
    /// Counts only direct entries, so a nested list counts as one, whatever it holds.
    /// </summary>
    public int ListCount => recipes.Count;
    /// <summary>
    /// Nested lists are always flattened unsorted, and only this outermost call sorts. The result
    /// is ordered by SerializationId ascending when sorted is true.
    /// </summary>
    public List<Recipe> GetRecipes(bool sorted = false) {
      List<Recipe> outputList = new List<Recipe>();

      foreach(ScriptableObject item in recipes) {
        Recipe recipe = item as Recipe;
        RecipeList list = item as RecipeList;

        if (recipe != null) {
          outputList.Add(recipe);
        } else if (list != null) {
          outputList.AddRange(list.GetRecipes());
        }
      }

      if (sorted) outputList.Sort((Recipe r1, Recipe r2) => r1.SerializationId.CompareTo(r2.SerializationId));

      return outputList;
    }
    public void SetRecipeIDs() {
      Debug.LogError("Editor Only");
    }
    private int GetHighestId() {
      List<Recipe> recipes = GetRecipes(true);
      int id = -1;

      foreach (Recipe recipe in recipes) {
        if (recipe.SerializationId > id) {
          id = recipe.SerializationId;
        }
      }

      return id;
    }
    /// <summary>
    /// Sets every recipe in the whole tree back to -1, the same value a Recipe starts with.
    /// </summary>
    public void ResetRecipeIDs() {
      List<Recipe> recipes = GetRecipes(true);

      foreach (Recipe recipe in recipes) {
        recipe.SerializationId = -1;
      }
    }
    /// <summary>
    /// Matches on the resulting item's NameKey, not the object reference, and returns the matching
    /// recipe's SerializationId. A nested list is searched before the recipe entry at the same
    /// position. Returns -1 when nothing matches.
    /// </summary>
    public int GetItemIndexFromItem(Item item) {
      for (int i = 0; i < recipes.Count; i++) {
        RecipeList list = recipes[i] as RecipeList;
        Recipe recipe = recipes[i] as Recipe;
        
        if (list != null && list.GetItemIndexFromItem(item) != -1) {
          return list.GetItemIndexFromItem(item);
        }

        if (recipe != null && recipe.ResultingItem != null && recipe.ResultingItem.NameKey == item.NameKey) {
          return recipe.SerializationId;
        }
      }

      return -1;
    }
    /// <summary>
    /// Returns the first recipe in depth-first order whose SerializationId equals itemIndex. If
    /// several recipes share an id, such as the -1 set by ResetRecipeIDs, the earliest one wins.
    /// Returns null when nothing matches.
    /// </summary>
    public Recipe GetRecipeFromIndex(int itemIndex) {
      foreach (ScriptableObject item in recipes) {
        RecipeList list = item as RecipeList;
        Recipe recipe = item as Recipe;

        if (recipe != null && itemIndex == recipe.SerializationId) {
          return recipe;
        }

        if (list != null) {
          Recipe result = list.GetRecipeFromIndex(itemIndex);

          if (result != null) return result;
        }
      }

      return null;
    }
  }
}
