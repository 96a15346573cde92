using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using Synthesis;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// an effect that starts and attaches a damage over time debuff
    /// </summary>
    [CreateAssetMenuAttribute(menuName = "Combat/Actions/Effects/DamageOverTimeEffect")]
    public class DamageOverTimeEffect : ActionEffectScriptableObject, IActionEffect
    {
        /// <summary>
        /// include the source in effect targets?
        /// </summary>
        [SerializeField] private bool Source;
        /// <summary>
        /// include the source's team in effect targets?
        /// </summary>
        [SerializeField] private bool SourceTeam;
        /// <summary>
        /// include the chosen target in effect targets?
        /// </summary>
        [SerializeField] private bool PrimaryTarget;
        /// <summary>
        /// include any additional targets in effect targets?
        /// </summary>
        [SerializeField] private bool SecondaryTargets;
        /// <summary>
        /// the damageOverTime template to attach to targets
        /// </summary>
        [SerializeField] private DamageOverTime damageOverTime;

        /// <summary>
        /// starts the dot debuffs
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Item sourceItem)
        {
            List<GameObject> targets = new List<GameObject>();
            // Source is added alone only when SourceTeam is off. The team branch below decides
            // whether Source remains among the team.
            if (this.Source && !SourceTeam)
            {
                targets.Add(Source);
            }
            if (SourceTeam)
            {
                targets.AddRange(Source.GetComponent<TeamComponent>().OurTeam.UnitInstances);
                if (!this.Source)
                {
                    // Only the first occurrence of Source is removed. If it is not on the team
                    // list, nothing changes.
                    targets.Remove(Source);
                }
            }
            if (this.PrimaryTarget)
            {
                // No de-duplication is done. A unit picked by multiple flags gets one
                // damage-over-time instance per occurrence.
                targets.Add(PrimaryTarget);
            }
            if (this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }

            foreach (GameObject target in targets)
            {
                // Each target gets its own clone, so Apply and the ItemSource assignment act on a
                // per-target copy rather than the serialized template.
                DamageOverTime dot = damageOverTime.Clone() as DamageOverTime;
                dot.Apply(Source, target);
                dot.ItemSource = sourceItem;
            }
            OnComplete.Invoke();
            yield return null;
        }
    }
}
