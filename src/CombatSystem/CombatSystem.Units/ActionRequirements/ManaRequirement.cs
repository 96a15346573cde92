/*
 * Checks and spends the mana a skill costs, using the unit's ManaComponent, and writes the cost
 * onto the skill button. The button is disabled when the unit cannot pay. The check and the
 * payment work out the amount with the same steps.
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
    [CreateAssetMenu(menuName = "Combat/Actions/Requirements/ManaRequirement")]
    public class ManaRequirement : ActionRequirementScriptableObject
    {
        [SerializeField] int manaNeeded;
        [SerializeField] bool asCurrentManaPercent;
        [SerializeField] bool asMaximumManaPercent;
        
        public override bool RequirementsMet(GameObject unit)
        {
            // Either flag turns manaNeeded into a percentage. For example, 20 with
            // asMaximumManaPercent on a unit with 50 max mana gives a cost of 20 * 50 / 100 = 10.
            // With both flags set, both factors are applied one after the other.
            float amount = manaNeeded;
            if(asCurrentManaPercent)
            {
                amount *= unit.GetComponent<ManaComponent>().CurrentMana/100f;
                
            }
            if(asMaximumManaPercent)
            {
                amount *= unit.GetComponent<ManaComponent>().CurrentMaxMana/100f;
                
            }
            // The amount is truncated to an int before the comparison, so a computed cost of 9.8
            // needs only 9 mana.
            return unit.GetComponent<ManaComponent>().CurrentMana >= (int)amount;
        }
        public override void PayRequirements(GameObject unit)
        {
            float amount = manaNeeded;
            if(asCurrentManaPercent)
            {
                amount *= unit.GetComponent<ManaComponent>().CurrentMana/100f;
                
            }
            if(asMaximumManaPercent)
            {
                amount *= unit.GetComponent<ManaComponent>().CurrentMaxMana/100f;
                
            }
            Debug.LogWarning(amount);
            Debug.LogWarning(amount);
            // Subtracts the same truncated amount that RequirementsMet compares against.
            unit.GetComponent<ManaComponent>().CurrentMana -= (int)amount;
        }
        public override void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            // The field shows manaNeeded as written, not the scaled percentage amount.
            element.CostField.text = manaNeeded.ToString();
            if(!RequirementsMet(unit))
            {
                element.Button.enabled = false;
            }
        }
    }
}
