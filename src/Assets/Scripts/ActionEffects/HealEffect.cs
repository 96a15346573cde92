using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Synthesis.Traits;
using System.Runtime.CompilerServices;
using UnityEngine.Serialization;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// An effect that heals its targets
    /// </summary>
    [CreateAssetMenuAttribute(menuName = "Combat/Actions/Effects/HealEffect")]
    public class HealEffect : ActionEffectScriptableObject, IActionEffect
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
        /// the stat whose value to scale healing off of
        /// </summary>
        [BitMask(typeof(Characters.Stats.Stat))]
        [SerializeField] private Characters.Stats.Stat scaling;
        /// <summary>
        /// the resource target to heal (health, sp, etc)
        /// </summary>
        [SerializeField] private ResourceTarget resourceTarget;
        /// <summary>
        /// the base healing to scale off of the scaling stat
        /// </summary>
        [FormerlySerializedAs("ratio")]
        [SerializeField] private int baseHealing;
        /// <summary>
        /// heal as a percentage of the maximum value?
        /// </summary>
        [SerializeField] private bool AsMaxPercent;
        /// <summary>
        /// does this heal target dead units?
        /// </summary>
        [SerializeField] private bool targetsDead;
        /// <summary>
        /// the number of hits this effect has. each iteration heals base/hits healing
        /// </summary>
        [SerializeField] private int hits = 1;

        /// <summary>
        /// a field accessor for the target ResourceTarget (health, sp, etc)
        /// </summary>
        public ResourceTarget ResourceTarget { get => resourceTarget; set => resourceTarget = value; }
        /// <summary>
        /// a field accessor for the base amount to scale off of the scaling stat
        /// </summary>
        public int BaseHealing { get => baseHealing; set => baseHealing = value; }

        /// <summary>
        /// executes the healing effect, making the targets receive a healing object
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
        {
            List<GameObject> targetUnits = new List<GameObject>();
            // Source is added alone only when SourceTeam is off. The team branch below decides
            // whether Source stays among its team.
            if (this.Source && !SourceTeam)
            {
                targetUnits.Add(Source);
            }
            if (SourceTeam)
            {
                targetUnits.AddRange(Source.GetComponent<TeamComponent>().OurTeam.UnitInstances);
                if (!this.Source)
                {
                    // Remove drops only the first occurrence and does nothing if Source is not on
                    // the team list.
                    targetUnits.Remove(Source);
                }
            }
            if(this.PrimaryTarget)
            {
                // Targets are not de-duplicated. A unit picked by more than one flag receives one
                // heal per occurrence.
                targetUnits.Add(PrimaryTarget);
            }
            if (this.SecondaryTargets)
            {
                targetUnits.AddRange(SecondaryTargets);
            }

            // One Heal is built per target, with targetsDead and AsMaxPercent passed through to
            // the factory. heals[i] is later paired with targetUnits[i], so both lists must keep
            // the same order.
            List<Heal> heals = Source.GetComponent<HealFactoryComponent>().CreateHeal(BaseHealing, ResourceTarget, scaling, targetUnits.Count, hits, sourceItem, targetsDead, AsMaxPercent);

            // Item traits modify the heals after creation and before delivery. If this ran after
            // the loop below, the traits would change nothing.
            if (sourceItem != null)
            {
                foreach (Trait trait in sourceItem.InherentTraits)
                {
                    (trait as IItemHealModifyingTrait)?.ModifyHeals(heals);
                }
            }

            // The loop runs over targetUnits.Count and indexes heals, so the factory and traits
            // must leave at least that many heals.
            for (int i = 0; i < targetUnits.Count; i++)
            {
                targetUnits[i].GetComponent<ReceiveHealComponent>().ReceiveHeal(heals[i]);
            }
            // Healing is applied synchronously, so completion is reported before the only yield.
            OnComplete.Invoke();
            yield return null;
        }
    }
}
