/*
 * Combines several requirement assets into one, so a skill can demand all of them. Each check,
 * payment and button change is passed to every listed requirement in list order.
 */
using UnityEngine;
using Characters;
using Characters.Spells;
using System.Collections.Generic;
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
    [CreateAssetMenu(menuName = "Combat/Actions/Requirements/ActionRequirementList")]
    public class ActionRequirementList : ActionRequirementScriptableObject
    {
        [SerializeField] List<ActionRequirementScriptableObject> requirements;

        public override bool RequirementsMet(GameObject unit)
        {
            // Starts at true, so an empty list always passes.
            bool output = true;
            foreach(ActionRequirementScriptableObject AR in requirements)
            {
                // &= does not short-circuit, so every child is still asked after one fails. The
                // result is true only when all of them pass.
                output &= AR.RequirementsMet(unit);
            }
            return output;
        }
        public override void PayRequirements(GameObject unit)
        {
            // Pays every child without checking any of them; RequirementsMet is a separate call.
            foreach(ActionRequirementScriptableObject AR in requirements)
            {
                AR.PayRequirements(unit);
            }
        }
        public override void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            foreach(ActionRequirementScriptableObject AR in requirements)
            {
                AR.ModifyButton(unit,element);
            }
        }
    }
}
