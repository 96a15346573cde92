/*
 * A condition on using an action: checked for a unit, paid by that unit, and shown on its skill
 * button.
 */
using CombatSystem.UI;
using UnityEngine;

namespace CombatSystem.Units.ActionRequirements
{
    public interface IActionRequirement
    {
        bool RequirementsMet(GameObject unit);
        void PayRequirements(GameObject unit);
        void ModifyButton(GameObject unit, PlayerSkillUIElement element);
    }
}
