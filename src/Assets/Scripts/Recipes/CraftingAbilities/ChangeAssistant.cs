/*
 * Applying runs the base ability logic and then passes the configured value to the synergy UI's
 * SelectAssitant, so the change goes through that UI rather than onto the item.
 */
using Synthesis.Recipes.UI;
using UnityEngine;

namespace Synthesis.Recipes.CraftingAbilities
{
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/ChangeAssistant")]
    public class ChangeAssistant : CraftingAbility
    {
        [SerializeField] private int assistantChangeValue;

        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            synergyUI.SelectAssitant(assistantChangeValue);
        }
    }
}
