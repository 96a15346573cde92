/*
 * Acts as a category tab for the recipe list. Whenever its Toggle turns on, the parent
 * RecipeSelectUI is rebuilt with the recipes whose result matches this tab's requirement. A tab
 * flagged startsOn is focused and fills the list as soon as it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.UI
{
    public class RecipeCategoryToggle : MonoBehaviour
    {
        [SerializeField] RecipeRequirement category;
        [SerializeField] bool startsOn;

        private void Awake()
        {
            GetComponent<Toggle>().onValueChanged.AddListener(OnChange);
            if (startsOn)
            {
                GetComponent<Toggle>().Select();
                // Select only gives focus and does not change the toggle's value, so OnChange is
                // called directly.
                OnChange(true);
            }
        }

        void OnChange(bool state)
        {
            if (state)
            {
                GetComponentInParent<RecipeSelectUI>()?.PopulateList(category);
            }
        }
    }
}
