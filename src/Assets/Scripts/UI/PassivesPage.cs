/*
 * Fills the StatusSkillElement list with unlocked skills first and then passives, packed from
 * index 0 with no gaps. Up to seven elements can be used, and elements beyond the last filled one
 * keep whatever they showed before.
 */
using System.Collections.Generic;
using CombatSystem.Units;
using CombatSystem.Units.PassiveEffects;
using UnityEngine;

namespace Characters.UI
{
    public class PassivesPage : MonoBehaviour
    {
        [SerializeField]
        private List<StatusSkillElement> elements;
        public void SetUI(Character character)
        {
            int counter = 0;
            // The cap applies to the first four skill positions rather than four unlocked skills,
            // so a locked skill in those positions leaves a slot unused.
            for (int i = 0; i < 4 && i < character.Skills.Count; i++)
            {
                if (character.Skills[i].IsUnlocked())
                {
                    elements[counter].SetUISkill(character.Skills[i].TargetUnitAction as IUnitAction);
                    counter++;
                }
            }
            for (int i = 0; i < 3 && i < character.Passives.Count; i++)
            {
                elements[counter].SetUIPassive(character.Passives[i]);
                counter++;
            }
        }

    }
}
