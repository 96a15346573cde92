using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// Same as a regular damage effect, except can take in multiple differnt hit operations
    /// </summary>
    [CreateAssetMenuAttribute(menuName = "Combat/Actions/Effects/MultiHitDamageEffect")]
    public class MultiHitDamageEffect : ActionEffectScriptableObject, IActionEffect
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
        /// the stat to to scale damage off of
        /// </summary>
        [BitMask(typeof(Characters.Stats.Stat))]
        [SerializeField] private Characters.Stats.Stat scaling;
        /// <summary>
        /// the list of hits this attack has. fields include baseDamage, number of hits, and ResourceTarget
        /// </summary>
        [SerializeField] private List<Attack.AttackHit> hits;

        /// <summary>
        /// executes the effect, waiting for the attack to complete
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
        {
            List<GameObject> targets = new List<GameObject>();
            // Source is added alone only when SourceTeam is off. The team branch below decides
            // whether Source remains.
            if (this.Source && !SourceTeam)
            {
                targets.Add(Source);
            }
            if (SourceTeam)
            {
                targets.AddRange(Source.GetComponent<TeamComponent>().OurTeam.UnitInstances);
                if (!this.Source)
                {
                    // Only the first occurrence of Source is removed. This is a no-op if Source is
                    // not on the team list.
                    targets.Remove(Source);
                }
            }
            if (this.PrimaryTarget)
            {
                // No de-duplication is done. A unit selected by several flags is attacked once per
                // occurrence.
                targets.Add(PrimaryTarget);
            }
            if (this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }
            // The whole hits list and targets.Count go to the factory, which returns the attacks.
            // attacks[i] is delivered to targets[i], so order and count must match.
            List<Attack> attacks = Source.GetComponent<AttackFactoryComponent>().CreateAttack(hits, scaling, targets.Count, sourceItem, false);

            // Item traits adjust the built attacks before any target receives them. The order
            // matters for the traits to take effect.
            if (sourceItem != null)
            {
                foreach (Synthesis.Traits.Trait trait in sourceItem.InherentTraits)
                {
                    (trait as Synthesis.Traits.IItemAttackModifyingTrait)?.ModifyAttacks(attacks);
                }
            }

            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].GetComponent<ReceiveAttackComponent>().ReceiveAttack(attacks[i]);
            }
            // Everything above runs on the first MoveNext, so OnComplete fires before the single
            // yield.
            OnComplete.Invoke();
            yield return null;
        }
    }
}
