/*
 * Shows one recipe requirement row: an icon, a localized name, an "x" quantity, and a warning icon
 * when the inventory holds fewer matching items than needed. A null requirement blanks the row and
 * hides both icons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.UI
{
    public class IngredientRequirementUI : MonoBehaviour
    {
        [SerializeField] Image ingredientIcon = null;
        [SerializeField] Text ingredientNameField = null;
        [SerializeField] Text quantityField = null;
        [SerializeField] Image notEnoughIngredientIcon = null;

        public void SetUI(RecipeRequirement requirement, int quantity)
        {
            if (requirement == null)
            {
                quantityField.text = "";
                ingredientNameField.GetComponent<I2.Loc.Localize>().Term = "";
                ingredientIcon.enabled = false;
                notEnoughIngredientIcon.enabled = false;
                return;
            }

            quantityField.text = "x" + quantity.ToString();
            // An empty RequiredName means the requirement is shown by its description key instead
            // of a required item name.
            if (requirement.RequiredName == "")
            {
                ingredientNameField.GetComponent<I2.Loc.Localize>().Term = requirement.DescriptionKey;
            }
            else
            {
                ingredientNameField.GetComponent<I2.Loc.Localize>().Term = requirement.RequiredName;
            }
            ingredientIcon.sprite = requirement.icon;
            ingredientIcon.enabled = true;
            // For example, a quantity of 3 with two matching inventory items shows the warning,
            // while exactly three matches hide it.
            if (quantity > requirement.ReturnOnlyMatches(Inventory.InventoryObject.Instance.ItemsInInventory).Count)
            {
                notEnoughIngredientIcon.enabled = true;
            }
            else
            {
                notEnoughIngredientIcon.enabled = false;
            }
        }
    }
}
