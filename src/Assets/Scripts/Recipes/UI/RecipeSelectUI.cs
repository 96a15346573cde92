/*
 * Lists unlocked recipes whose result matches the chosen category requirement, one row per recipe.
 * Clicking a row opens an ingredient selection panel for that recipe, and hovering over it shows
 * the recipe in the viewer. Each rebuild destroys the previous rows first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.UI
{
    public class RecipeSelectUI : MonoBehaviour
    {
        [SerializeField] RecipeList recipes;
        [SerializeField] GameObject elementPrefab;
        [SerializeField] Transform listParent;
        [SerializeField] Toggle defaultMenu;
        [SerializeField] GameObject IngredientSelectUI;
        [SerializeField] RecipeViewer viewer;
        private List<GameObject> currentList = new List<GameObject>();

        public void PopulateList(RecipeRequirement category)
        {
            foreach (GameObject g in currentList)
            {
                Destroy(g);
            }
            currentList.Clear();
            foreach (var recipe in recipes.GetRecipes(false))
            {
                if (Unlocks.UnlockManager.Unlocked(recipe.UnlockKey) && category.Matches(recipe.ResultingItem))
                {
                    var instance = Instantiate(elementPrefab, listParent);
                    instance.GetComponent<RecipeSelectElementUI>().SetUI(recipe);
                    // In C# each foreach iteration has its own recipe variable, so every row's
                    // click and hover handlers keep their own recipe.
                    instance.GetComponent<Button>().onClick.AddListener(() => MakeIngredientSelectUI(recipe));
                    instance.GetComponent<Library.UI.OnHoverGeneric>().OnHoverEvents += () => {
                        viewer.CurrentRecipe = recipe;
                        viewer.UpdateUI();
                    };
                    currentList.Add(instance);
                }
            }
        }

        void MakeIngredientSelectUI(Recipe recipe)
        {
            // The ingredient panel is parented under this object's first child rather than under
            // this object itself.
            var toAdd = Instantiate(IngredientSelectUI, transform.GetChild(0));
            toAdd.GetComponent<IngredientSelectionUI>().StartUI(recipe);
        }
    }
}
