/*
 * Applying adds the configured bonus to the synthesis item's BonusItems before the base logic
 * runs, and TraitUI later produces that many extra result items.
 */
using Synthesis.Recipes.UI;
using UnityEngine;

namespace Synthesis.Recipes.CraftingAbilities
{
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/AdditionalQuantity")]
    public class AdditionalQuantity : CraftingAbility
    {
        [SerializeField] private int bonusQuanity;

        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            item.BonusItems += bonusQuanity;
            base.ApplyCraftingAbility(item, synergyUI);
        }
    }
}
