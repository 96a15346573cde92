using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using Synthesis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// An effect that purges a number of buffs from targets
    /// </summary>
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/PurgeEffect")]
    public class PurgeEffect : ActionEffectScriptableObject, IActionEffect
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
        /// Number of buffs passed to PurgeX for each target. Defaults to 1.
        /// </summary>
        [SerializeField] private int count = 1;
        /// <summary>
        /// include any additional targets in effect targets?
        /// </summary>
        [SerializeField] private bool SecondaryTargets;

        /// <summary>
        /// executes the effect, removing buffs, and waits for effect to conclude
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Item sourceItem)
        {
            List<GameObject> targets = new List<GameObject>();
            // Source is added alone only when SourceTeam is off. The team branch below decides
            // whether Source stays.
            if (this.Source && !SourceTeam)
            {
                targets.Add(Source);
            }
            if (SourceTeam)
            {
                targets.AddRange(Source.GetComponent<TeamComponent>().OurTeam.UnitInstances);
                if (!this.Source)
                {
                    // Only the first occurrence is removed. This is a no-op if Source is not on
                    // the team list.
                    targets.Remove(Source);
                }
            }
            if (this.PrimaryTarget)
            {
                // Targets are not de-duplicated. A unit picked by several flags is purged once per
                // occurrence.
                targets.Add(PrimaryTarget);
            }
            if (this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }
            
            foreach (GameObject target in targets)
            {
                Debug.Log("ss");
                target.GetComponent<BuffManager>().PurgeX(count ,true);
            }

            // All purging happens on the first MoveNext, so completion is reported before the only
            // yield.
            OnComplete.Invoke();

            yield return null;
        }
    }
}
