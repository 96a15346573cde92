/*
 * Pays the base colour costs, then raises the item's CostRemaining by extraCost, e.g. extraCost 3
 * leaves three more points of cost available.
 */
using UnityEngine;
using Synthesis.Recipes.UI;

namespace Synthesis.Recipes.CraftingAbilities
{
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/ExtraCostAvailable")]
    public class ExtraCostAvailable : CraftingAbility
    {
        [SerializeField] int extraCost;
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            item.CostRemaining += extraCost;
        }
    }
}
