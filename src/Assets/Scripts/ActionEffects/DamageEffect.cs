using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Synthesis.Traits;
using Synthesis;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// An effect that deals damage to its targets
    /// </summary>
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/DamageEffect")]
    public class DamageEffect : ActionEffectScriptableObject, IActionEffect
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
        /// known picto, mystic, etc that calculates damage differently and might have different util triggers
        /// </summary>
        [BitMask(typeof(Attack.DamageType))]
        [SerializeField] private Attack.DamageType damageType;
        /// <summary>
        /// the baseDamage to be scaled with the scaling stat to calculate the attack damage
        /// </summary>
        [SerializeField] private int baseDamage;
        /// <summary>
        /// damage ResourceTarget (hp, sp, etc)
        /// </summary>
        [BitMask(typeof(ResourceTarget))]
        [SerializeField] private ResourceTarget resourceTarget = ResourceTarget.Health;
        /// <summary>
        /// The number of attacks this damage effect has. the damage of each attack is baseDamage/hits
        /// </summary>
        [SerializeField] private int hits = 1;

        /// <summary>
        /// executes the effect, waiting for the attack to complete
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Item sourceItem)
        {
            List<GameObject> targets = new List<GameObject>();
            // Source is added alone only when SourceTeam is off. Otherwise the team branch below
            // keeps or removes Source, so the two flags never add it twice.
            if (this.Source && !SourceTeam)
            {
                targets.Add(Source);
            }
            if (SourceTeam)
            {
                targets.AddRange(Source.GetComponent<TeamComponent>().OurTeam.UnitInstances);
                if(!this.Source)
                {
                    // List.Remove drops only the first match and does nothing if Source is not on
                    // its team list.
                    targets.Remove(Source);
                }
            }
            // Targets are not de-duplicated. A unit selected by several flags receives one attack
            // per occurrence.
            if(this.PrimaryTarget)
            {
                targets.Add(PrimaryTarget);
            }
            if (this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }
            // targets.Count is passed so the factory builds one Attack per target. attacks[i] is
            // then delivered to targets[i], so the two lists must stay in the same order.
            List<Attack> attacks = Source.GetComponent<AttackFactoryComponent>().CreateAttack(baseDamage, damageType, scaling, targets.Count, hits, resourceTarget, sourceItem);

            // Item traits adjust the attacks after they are built but before any target receives
            // them. Moving this below the delivery loop would make traits have no effect.
            if (sourceItem != null)
            {
                foreach (Trait trait in sourceItem.InherentTraits)
                {
                    (trait as IItemAttackModifyingTrait)?.ModifyAttacks(attacks);
                }
            }

            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].GetComponent<ReceiveAttackComponent>().ReceiveAttack(attacks[i]);
            }
            // Damage is applied synchronously, so completion is reported before the coroutine's
            // single yield.
            OnComplete.Invoke();
            yield return null;
        }
    }
}
