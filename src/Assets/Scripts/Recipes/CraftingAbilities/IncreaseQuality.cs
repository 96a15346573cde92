/*
 * Pays the base colour costs, then raises the item's AbilityQuality by a flat amount and by a
 * share set by the multiplier.
 */
using UnityEngine;
using Synthesis.Recipes.UI;

namespace Synthesis.Recipes.CraftingAbilities
{
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/IncreaseQuality")]
    public class IncreaseQuality : CraftingAbility
    {
        [SerializeField] int flatQualityIncrease;
        [SerializeField] float multiplierQualityIncrease = 1f;
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            item.AbilityQuality += flatQualityIncrease;
            // Only IngredientQuality is divided by the ingredient count; e.g. AbilityQuality 12,
            // IngredientQuality 30 over 3 ingredients and multiplier 1.5 add (12 + 10) * 0.5 = 11,
            // while a multiplier of 1 adds nothing.
            item.AbilityQuality += (int)((item.AbilityQuality + item.IngredientQuality / item.Ingredients.Count) * (multiplierQualityIncrease - 1f));
        }
    }
}
