/*
 * Spends PurpleCost of purple and adds the same amount to red, blue and yellow, e.g. PurpleCost 2
 * gives purple −2 and each other colour +2.
 */
using UnityEngine;
using Synthesis.Recipes.UI;

namespace Synthesis.Recipes.CraftingAbilities
{
    public class ConvertPurpleToOthers : CraftingAbility
    {
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            // The base Apply is not called, so the red, blue and yellow costs are not deducted
            // here.
            item.PurpleAmount -= PurpleCost;
            item.RedAmount += PurpleCost;
            item.BlueAmount += PurpleCost;
            item.YellowAmount += PurpleCost;
        }
    }
}
