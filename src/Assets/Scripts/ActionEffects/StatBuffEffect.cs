using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using Synthesis;
using Synthesis.Traits;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// An effect that starts a stat buff/debuff on its targets
    /// </summary>
    [CreateAssetMenuAttribute(menuName = "Combat/Actions/Effects/StatBuffEffect")]
    public class StatBuffEffect : ActionEffectScriptableObject, IActionEffect
    {
        /// <summary>
        /// The buff's name
        /// </summary>
        [SerializeField] private string buffNameKey;
        /// <summary>
        /// The buff's description
        /// </summary>
        [SerializeField] private string buffDescriptionKey;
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
        /// the stats to affect (hp, spd, atk, etc)
        /// </summary>
        [BitMask(typeof(Characters.Stats.Stat))]
        [SerializeField] private Characters.Stats.Stat stats;
        /// <summary>
        /// the stat to scale off of
        /// </summary>
        [BitMask(typeof(Characters.Stats.Stat))]
        [SerializeField] private Characters.Stats.Stat statScaling;
        /// <summary>
        /// the amount to buff or debuff
        /// </summary>
        [FormerlySerializedAs("ratio")]
        [SerializeField] private float baseValue;
        /// <summary>
        /// the number of tics the buff keeps
        /// </summary>
        [SerializeField] private int duration;
        /// <summary>
        /// unit turns or time
        /// </summary>
        [SerializeField] private Buff.BuffDurationType durationType;
        /// <summary>
        /// the way the buff merges with other buffs
        /// </summary>
        [BitMask(typeof(Buff.MergeType))]
        [SerializeField] private Buff.MergeType mergeType;
        /// <summary>
        /// can be purged by a purge data?
        /// </summary>
        [SerializeField] private bool purgeable;
        /// <summary>
        /// can be cleansed by a cleanse data?
        /// </summary>
        [SerializeField] private bool cleanseable;

        /// <summary>
        /// field accessor for the tics this buff has
        /// </summary>
        public int Duration { get => duration; set => duration = value; }
        /// <summary>
        /// field accessor for the stats affected by this buff
        /// </summary>
        public Characters.Stats.Stat Stats { get => stats; set => stats = value; }
        /// <summary>
        /// field accessor get-set for if its unit time or turns
        /// </summary>
        public Buff.BuffDurationType DurationType { get => durationType; set => durationType = value; }
        /// <summary>
        /// field accessor get-set for base amount to scale off of stat for the buff/debuff
        /// </summary>
        public float BaseValue { get => baseValue; set => baseValue = value; }
        /// <summary>
        /// field accessor get-set for the stat to scale off of for the buff/debuff
        /// </summary>
        public Characters.Stats.Stat StatScaling { get => statScaling; set => statScaling = value; }

        /// <summary>
        /// starts the stat buffs/debufss
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
        {
            List<GameObject> targets = new List<GameObject>();
            // Source is added alone only when SourceTeam is off. The team branch below decides
            // whether Source is kept.
            if (this.Source && !SourceTeam)
            {
                targets.Add(Source);
            }
            if (SourceTeam)
            {
                targets.AddRange(Source.GetComponent<TeamComponent>().OurTeam.UnitInstances);
                if (!this.Source)
                {
                    // Remove takes out only the first occurrence and does nothing if Source is not
                    // on the team list.
                    targets.Remove(Source);
                }
            }
            if (this.PrimaryTarget)
            {
                // No de-duplication is done. A unit picked by more than one flag gets one buff per
                // occurrence.
                targets.Add(PrimaryTarget);
            }
            if (this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }
            // One StatBuff is requested per target. buffs[i] is applied to targets[i], so both
            // lists must stay in the same order. durationType is not passed to the factory and is
            // set in the loop below.
            List<StatBuff> buffs = Source.GetComponent<StatBuffFactoryComponent>().CreateBuff(baseValue, Duration, StatScaling, Stats, targets.Count, sourceItem, mergeType, buffNameKey, buffDescriptionKey, cleanseable, purgeable);

            // Item traits modify the buffs after creation and before they are applied to any
            // target.
            if (sourceItem != null)
            {
                foreach (Trait trait in sourceItem.InherentTraits)
                {
                    (trait as IItemStatBuffModifyingTrait)?.ModifyBuffs(buffs);
                }
            }

            // The loop is bounded by buffs.Count but indexes targets, so the buff list must not
            // grow past the number of targets.
            for (int i = 0; i < buffs.Count; ++i)
            {
                // These two fields are assigned after the traits have run, so these values replace
                // any trait change to them.
                buffs[i].BuffDescriptionKey = buffDescriptionKey;
                buffs[i].DurationType = durationType;
                // Apply comes last so each buff reaches its target already fully configured.
                buffs[i].Apply(Source, targets[i]);
            }
            // Buffs are applied synchronously, so completion is reported before the single yield.
            OnComplete?.Invoke();
            yield return null;
        }
    }
}
