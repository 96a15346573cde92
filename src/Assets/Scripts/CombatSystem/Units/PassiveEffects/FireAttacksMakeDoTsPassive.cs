/*
 * Turns the fire damage of the unit's landed attacks into a burn over time on the target. After
 * the unit's attack factory finishes stat scaling, a handler is attached to each non-preview
 * attack. When that attack is received, the fire hits are summed, and a fire damage-over-time buff
 * is applied from the attack's source to the target. ApplyToUnit and RemoveFromUnit attach and
 * detach the same handler, so they must be called in pairs.
 */
using System.Collections.Generic;

using UnityEngine;

using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using static CombatSystem.Units.UnitComponents.Buff;
using Localization.StringExtensions;
using Passives;
using Synthesis;
using Abilities;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/FireAttacksMakeDoTsPassive")]
    public class FireAttacksMakeDoTsPassive : PassiveEffect
	{
		[SerializeField] private string buffNameKey;
		[SerializeField] private string buffDescriptionKey;
		/// <summary>
		/// This is the fraction of the summed fire damage that the DoT deals. For example, fire
		/// hits of 10 and 6 with a multiplier of 0.5 give a DamageAmount of 8.
		/// </summary>
		[SerializeField] public float multiplier;
		[SerializeField] private BuffDurationType durationType;
		/// <summary>
		/// This is set as a bit mask, so combined MergeType flags are passed straight to each DoT.
		/// </summary>
		[SerializeField] [BitMask(typeof(MergeType))] private MergeType mergeType;
		[SerializeField] private int duration;



		public override void ApplyToUnit(GameObject Unit, Item item = null)
		{
			AttackFactoryComponent attackFactory = Unit.GetComponent<AttackFactoryComponent>();
			attackFactory.PostStatScalingEvents += ApplyToAttack;
		}

		public override void RemoveFromUnit(GameObject Unit)
		{
			AttackFactoryComponent attackFactory = Unit.GetComponent<AttackFactoryComponent>();
			attackFactory.PostStatScalingEvents -= ApplyToAttack;
		}

		void ApplyToAttack(List<Attack> attacks, bool preview)
		{
			// Preview attacks get no handler, so a preview never creates a DoT.
			if (preview) return;
			foreach (var atk in attacks)
                atk.OnAttackReceived += OnReceived;
		}

        public void OnReceived(GameObject target, Attack attack)
        {
            float targetDamage = 0;
            // Attacks flagged as DoT are ignored entirely and never start another burn.
            if (attack.DoT)
                return;
            foreach (var hit in attack.Hits)
            {
                // HasFlag also matches mixed types, so a hit flagged Fire plus another type still
                // counts. Hits under 2 damage are left out, so hits of 1.5 and 3 fire sum to 3.
                if (hit.DamageType.HasFlag(Attack.DamageType.Fire) && hit.Damage >= 2)
                    targetDamage += hit.Damage;
            }

            if (targetDamage == 0) return;

            DamageOverTime dot = new DamageOverTime();
            dot.Duration = duration;
            // The DoT carries both the Fire flag and the DamageOverTime flag.
            dot.DamageType = Attack.DamageType.Fire | Attack.DamageType.DamageOverTime;
            dot.DamageAmount = targetDamage * multiplier;
            dot.DurationType = durationType;
            dot.BuffNameKey = buffNameKey;
            dot.BuffDescriptionKey = buffDescriptionKey;
            dot.BuffMergeType = mergeType;
            dot.ResourceTarget = ResourceTarget.Health;
            // The DoT is applied from the attack's source, not from the passive's owner, onto the
            // object that received the attack.
            dot.Apply(attack.Source, target);
        }

        public override void ApplyItemBuff(Item Item)
        {
        }
    }
}
