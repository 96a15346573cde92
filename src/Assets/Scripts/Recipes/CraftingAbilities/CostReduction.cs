/*
 * Pays the base colour costs through the parent class, then adds the serialized amount to the
 * item's Cost.
 */
using UnityEngine;
using Synthesis.Recipes.UI;

namespace Synthesis.Recipes.CraftingAbilities
{
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/CostReduction")]
    public class CostReduction : CraftingAbility
    {
        [SerializeField] int amount;
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            item.Cost += amount;
        }
    }
}
