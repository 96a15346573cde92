/*
 * Acts as one tab in the ingredient selection screen for one recipe requirement slot. It shows the
 * requirement's icon and a selected/required count, and turning it on tells the parent
 * IngredientSelectionUI to show that slot's category. A slot with no requirement hides its icon
 * and text and disables its Toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.UI
{
    public class IngredientRequirementToggle : MonoBehaviour
    {
        [SerializeField] Image requirementImage = null;
        [SerializeField] Text requirementText = null;
        [SerializeField] Image selectionEffect = null;

        RecipeRequirement requirement;
        int thisIndex;


        private void Awake()
        {
            GetComponentInChildren<Toggle>().onValueChanged.AddListener(OnChange);
            // A toggle that starts switched on is also given UI focus as it wakes.
            if (GetComponentInChildren<Toggle>().isOn)
            {
                GetComponentInChildren<Toggle>().Select();
            }
        }

        public void SetUI(RecipeRequirement recipeRequirement, int index, int quantityNeed)
        {
            thisIndex = index;
            requirement = recipeRequirement;
            if (recipeRequirement != null)
            {
                requirementImage.sprite = recipeRequirement.icon;
                requirementImage.enabled = true;
                requirementText.enabled = true;
                // The count starts at zero of the needed quantity, for example "0/3", and
                // UpdateText replaces it as ingredients are picked.
                requirementText.text = 0.ToString() + "/" + quantityNeed.ToString();
                GetComponentInChildren<Toggle>().enabled = true;
            }
            else
            {
                requirementImage.enabled = false;
                requirementText.enabled = false;
                GetComponentInChildren<Toggle>().enabled = false;
            }
            // Setting the data does not fire onValueChanged, so OnChange is called directly to
            // sync the highlight and, when the toggle is on, the shown category.
            OnChange(GetComponentInChildren<Toggle>().isOn);
        }

        void OnChange(bool state)
        {
            if (state)
            {
                // The null-conditional means a toggle outside a selection UI only changes its
                // highlight.
                GetComponentInParent<IngredientSelectionUI>()?.SwitchCategory(thisIndex);
                selectionEffect.enabled = true;
            }
            else
            {
                selectionEffect.enabled = false;
            }
        }

		public void UpdateText(int amount, int required)
		{
            requirementText.text = amount.ToString() + "/" + required.ToString();
		}
	}
}
