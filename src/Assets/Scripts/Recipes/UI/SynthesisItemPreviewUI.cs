/*
 * Shows the synthesis item's preview: quality capped at Item.MAXQUALITY, the four color amounts,
 * and one inherent-trait bar per inherent trait of the recipe. Each bar gets the color amount that
 * matches its trait's crafting type, and bar elements beyond the recipe's trait count are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.UI
{
    public class SynthesisItemPreviewUI : MonoBehaviour
    {
        [SerializeField] Text qualityField = null;
        [SerializeField] Text redAmountField = null;
        [SerializeField] Text blueAmountField = null;
        [SerializeField] Text yellowAmountField = null;
        [SerializeField] Text purpleAmountField = null;
        
        [SerializeField] List<SynthesisItemInherentElement> itemInherentElements = new List<SynthesisItemInherentElement>();

        public void SetUI(SynthesisItem synthesisItem)
        {
            // The cap only affects the text. A quality above MAXQUALITY displays as MAXQUALITY
            // while the item keeps its own value.
            qualityField.text = Mathf.Min(Item.MAXQUALITY, synthesisItem.Quality).ToString();

            redAmountField.text = synthesisItem.RedAmount.ToString();
            blueAmountField.text = synthesisItem.BlueAmount.ToString();
            yellowAmountField.text = synthesisItem.YellowAmount.ToString();
            purpleAmountField.text = synthesisItem.PurpleAmount.ToString();

            for (int i = 0; i < itemInherentElements.Count; i++)
            {
                if (i >= synthesisItem.Recipe.InherentTraits.Count)
                {
                    itemInherentElements[i].gameObject.SetActive(false);
                    continue;
                }
                // Each crafting type is compared against the four colors in turn, so at most one
                // amount is added, and a type outside those four leaves the value at 0.
                var traitvalue = 0;
                if (synthesisItem.Recipe.InherentTraits[i].RequiredCraftingType == Item.CraftingType.Red)
                {
                    traitvalue += synthesisItem.RedAmount;
                }
                if (synthesisItem.Recipe.InherentTraits[i].RequiredCraftingType == Item.CraftingType.Blue)
                {
                    traitvalue += synthesisItem.BlueAmount;
                }
                if (synthesisItem.Recipe.InherentTraits[i].RequiredCraftingType == Item.CraftingType.Yellow)
                {
                    traitvalue += synthesisItem.YellowAmount;
                }
                if (synthesisItem.Recipe.InherentTraits[i].RequiredCraftingType == Item.CraftingType.Purple)
                {
                    traitvalue += synthesisItem.PurpleAmount;
                }
                itemInherentElements[i].SetUI(synthesisItem.Recipe.InherentTraits[i], traitvalue);
            }
        }
    }
}
