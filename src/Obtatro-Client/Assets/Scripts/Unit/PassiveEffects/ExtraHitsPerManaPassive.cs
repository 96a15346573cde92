/*
 * Adds extra hits to the unit's attacks, one for every manaPerHit of mana the attacker has, or is
 * missing. At the pre-stat-scaling stage, it reads the ManaComponent of the first attack's source.
 * It converts current or missing mana into an absolute amount or a fraction of max, and divides by
 * manaPerHit. Each attack then gets that many identical hits until a DoT attack ends the pass.
 */
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ExtraHitsPerManaPassive")]
    public class ExtraHitsPerManaPassive :  PassiveEffect
    {
        [SerializeField] public float damage;
        [SerializeField] private bool damageAsMultiplier;
        [SerializeField] Attack.DamageType damageType;
        [SerializeField] private ResourceTarget resourceTarget;
        
        [SerializeField] private bool manaMissing;
        [SerializeField] private float manaPerHit;
        [SerializeField] private bool manaAsPercentage;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            AttackFactoryComponent factory = Unit.GetComponent<AttackFactoryComponent>();

            factory.PreStatScalingEvents += ApplyToAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            AttackFactoryComponent factory = Unit.GetComponent<AttackFactoryComponent>();


            factory.PreStatScalingEvents -=
                ApplyToAttack;
        }

        void ApplyToAttack(List<Attack> attacks, bool preview)
        {
            if (attacks.Count == 0)
                return;
            
            // One count, taken from the first attack's source, serves every attack in the list.
            ManaComponent manaComponent = attacks[0].Source.GetComponent<ManaComponent>();

            
            // Casting to float keeps the ratio fractional: 30 of 50 mana gives 0.6.
            float manaValue = manaAsPercentage ? (float) manaComponent.CurrentMana/manaComponent.CurrentMaxMana : manaComponent.CurrentMana;
            
            if (manaMissing) manaValue = -manaValue +
                                         (manaAsPercentage ? 1 : manaComponent.CurrentMaxMana);

            // Truncated toward zero. Example: max 50, current 30, manaPerHit 10, absolute, not
            // missing: 3 hits; with manaMissing, 20 / 10 gives 2; as fractions, 0.6 / 0.25 gives
            // 2.
            int ExtraHitCount = (int) (manaValue / manaPerHit);
            
            
            float trueDamage = damage;

            foreach (Attack attack in attacks)
            {
                if (attack.DoT) return;

                if (damageAsMultiplier)
                {
                    trueDamage = 0;
                    foreach (Attack.AttackHit hit in attack.Hits)
                    {
                        trueDamage += hit.Damage;
                    }

                    // With damageAsMultiplier, each attack's extra hits copy a share of that
                    // attack's own summed damage.
                    trueDamage *= damage;
                }

                for (int i = 0; i < ExtraHitCount; i++)
                {
                    Attack.AttackHit newLastHit = new Attack.AttackHit();
                    newLastHit.Damage = trueDamage;
                    newLastHit.DamageType = damageType;
                    newLastHit.ResourceTargetType = resourceTarget;


                    attack.Hits.Add(newLastHit);
                }
            }
        }
        public override void ApplyItemBuff(Synthesis.Item Item){}
    }
}
