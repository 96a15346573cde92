using System;
using System.Collections;
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using BuffsAndDebuffs = CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
	/// An effect that starts a stat buff/debuff on its targets
	/// </summary>
    [CreateAssetMenuAttribute(menuName = "Combat/Actions/Effects/PassiveBuffEffect")]
    public class PassiveBuffEffect : ActionEffectScriptableObject, IActionEffect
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
        /// the stat buff to attach to targets
        /// </summary>
        [SerializeField] BuffsAndDebuffs.PassiveAsBuff passiveBuff;

        /// <summary>
		/// starts the stat buffs/debufss
		/// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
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
                    // Remove takes out only the first occurrence and does nothing if Source is not
                    // on the team list.
                    targets.Remove(Source);
                }
            }
            if (this.PrimaryTarget)
            {
                // No de-duplication is done. A unit picked by several flags gets one buff per
                // occurrence.
                targets.Add(PrimaryTarget);
            }
            if (this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }

            foreach (GameObject target in targets)
            {
                // A clone is made per target so each unit holds its own buff instance.
                BuffsAndDebuffs.PassiveAsBuff buff = passiveBuff.Clone() as BuffsAndDebuffs.PassiveAsBuff;
                // Instantiate gives each target its own copy of the passive, so ApplyItemBuff and
                // SetPassiveSource below change the copy and not the serialized asset.
                buff.Passive = UnityEngine.Object.Instantiate(passiveBuff.Passive);
                buff.Passive.ApplyItemBuff(sourceItem);
                buff.Passive.SetPassiveSource(Source);
                Debug.LogWarning(buff.Passive.PassiveSource);
                // Item buff and source are set before Apply, so the buff is configured by the time
                // it reaches the target.
                buff.Apply(Source, target);
            }
            OnComplete.Invoke();
            yield return null;
        }
    }
}
