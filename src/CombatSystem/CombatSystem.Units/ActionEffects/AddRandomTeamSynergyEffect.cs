/*
 * Sets the caster's team synergy to a randomly drawn value each time the effect runs. With
 * Additive the drawn value is added to the team's current synergy; without it the drawn value
 * replaces it. The skill button is left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Characters;
using Characters.Spells;
using System;
using System.Collections;
using ActionBars;
using Synthesis.Pantheon;
using Characters.Stats;
using NodeCanvas.Framework;
using UnityEngine.UI;
using ParadoxNotion.Serialization;
using TMPro;
using UnityEngine.SceneManagement;
using Synthesis;
using CombatSystem.UI;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/AddRandomTeamSynergyEffect")]
    public class AddRandomTeamSynergyEffect : ActionEffectScriptableObject, IActionEffect
    {
        public bool Additive;

        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Item sourceItem)
        {
            Team team = Source.GetComponent<TeamComponent>().OurTeam;

            
            // The integer overload of Random.Range excludes its upper bound, so the drawn value
            // runs from 1 to 15 inclusive and is cast straight to Synergy.
            Synergy newSynergy = (Synergy)(UnityEngine.Random.Range(1,16));

            // With Additive, the drawn flags are OR-ed into the current ones, so any flags already
            // set stay set. Otherwise the current value is OR-ed with 0, which leaves only the
            // drawn value.
            team.CurrentSynergy = newSynergy | (Additive ? team.CurrentSynergy : 0);
            OnComplete.Invoke();
            yield return null;
        }

        public override void ModifyButton(PlayerSkillUIElement element){}
    }
}
