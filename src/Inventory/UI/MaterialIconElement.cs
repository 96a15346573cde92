/*
 * Shows one recipe requirement as an icon and a localized name.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Synthesis.Recipes;

namespace Inventory.UI
{
    public class MaterialIconElement : MonoBehaviour
    {
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text nameField;

        public void SetUI(RecipeRequirement requirement)
        {
            icon.sprite = requirement.icon;
            // Sets the localization term rather than the text, so the name follows the current
            // language.
            nameField.GetComponent<Localize>().Term = requirement.DescriptionKey;
        }
    }
}
