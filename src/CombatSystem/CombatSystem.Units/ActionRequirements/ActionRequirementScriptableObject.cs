/*
 * Base requirement asset whose defaults impose nothing. RequirementsMet returns true, and paying
 * or changing the skill button does nothing, so subclasses override only the parts they need.
 */
using UnityEngine;
using Characters;
using Characters.Spells;
using ActionBars;
using Synthesis.Pantheon;
using ParadoxNotion.Serialization;
using CombatSystem.Units.UnitComponents;
using Synthesis;
using CombatSystem.UI;
using TMPro;
using UnityEngine.UI;

namespace CombatSystem.Units.ActionRequirements
{
    public class ActionRequirementScriptableObject : ScriptableObject, IActionRequirement
    {
        public virtual bool RequirementsMet(GameObject unit)
        {
            return true;
        }
        public virtual void PayRequirements(GameObject unit){}
        public virtual void ModifyButton(GameObject unit, PlayerSkillUIElement element){}

        
    }
}
