/*
 * Pays the base colour costs, then adds a flat amount to the item's CraftingValueBonus and scales
 * the whole bonus by a multiplier.
 */
using UnityEngine;
using Synthesis.Traits;
using Synthesis.Recipes.UI;

namespace Synthesis.Recipes.CraftingAbilities
{
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/IncreaseCraftingValue")]
    public class IncreaseCraftingValue : CraftingAbility
    {
        [SerializeField] int flatCraftingValue;
        [SerializeField] float multiplierCraftingValue = 1f;

        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            item.CraftingValueBonus += flatCraftingValue;
            // The multiplier covers any bonus already on the item and truncates toward zero, e.g.
            // bonus 5, flat 3, multiplier 1.5 gives 8 and then 12.
            item.CraftingValueBonus = (int)(item.CraftingValueBonus * multiplierCraftingValue);
        }
    }
}
