/*
 * Applying runs the base ability logic and then adds each configured boost to the matching one of
 * the synthesis item's four color amounts, so a negative boost lowers that color.
 */
using Synthesis.Recipes.UI;
using UnityEngine;

namespace Synthesis.Recipes.CraftingAbilities
{
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/AddOtherColor")]
    public class AddOtherColor : CraftingAbility
    {
        [SerializeField] private int redBoost;
        [SerializeField] private int blueBoost;
        [SerializeField] private int yellowBoost;
        [SerializeField] private int purpleBoost;

        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            item.RedAmount += redBoost;
            item.BlueAmount += blueBoost;
            item.YellowAmount += yellowBoost;
            item.PurpleAmount += purpleBoost;
        }
    }
}
