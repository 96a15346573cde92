/*
 * Adds one extra hit to each non-DoT attack the unit builds, paid for with health or mana. It
 * hooks the attack factory's pre-stat-scaling stage and reads the resource from the unit stored in
 * ApplyToUnit. The cost is deducted only when the unit has strictly more than it; then the hit is
 * appended with either flat damage or a multiple of the attack's summed hit damage. Previews, and
 * batches made only of DoT attacks, return before anything is charged.
 */
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ConvertResourceToExtraHitPassive")]
    public class ConvertResourceToExtraHitPassive : PassiveEffect
    {
        [SerializeField] public float damage;
        [SerializeField] Attack.DamageType damageType;
        [SerializeField] private bool damageAsMultiplier;

        [SerializeField] private ResourceTarget resourceTarget;


        [SerializeField] private ResourceTarget resourceCost;
        [SerializeField] private float cost;
        [SerializeField] private bool costAsMultiplier;
        
        /// <summary>
        /// Last unit passed to ApplyToUnit; ApplyToAttack reads and charges this unit, not the
        /// attack's source.
        /// </summary>
        private GameObject Unit;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            this.Unit = Unit;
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
            if (preview || attacks.TrueForAll(attack => attack.DoT)) return;

            float currentResource = 0;
            float maxResource = 0;

            if (resourceCost == ResourceTarget.Health)
            {
                HealthComponent healthComponent = Unit.GetComponent<HealthComponent>();
                currentResource = healthComponent.CurrentHealth;
                maxResource = healthComponent.CurrentMaxHealth;
            }

            if (resourceCost == ResourceTarget.Mana)
            {
                ManaComponent manaComponent = Unit.GetComponent<ManaComponent>();
                currentResource = manaComponent.CurrentMana;
                maxResource = manaComponent.CurrentMaxMana;
            }

            float realCost = cost;

            // Example: cost 0.1 with costAsMultiplier and 200 max health gives realCost 20.
            if (costAsMultiplier)
                realCost *= maxResource;

            // The check and the deduction both truncate realCost: 20.7 needs more than 20 current
            // and removes 20. For a resourceCost other than Health or Mana, current stays 0, so a
            // non-negative cost returns here.
            if (currentResource <= (int) realCost) return;


            if (resourceCost == ResourceTarget.Health)
                Unit.GetComponent<HealthComponent>().CurrentHealth -= (int) realCost;

            if (resourceCost == ResourceTarget.Mana)
                Unit.GetComponent<ManaComponent>().CurrentMana -= (int) realCost;

            float trueDamage = damage;

            foreach (Attack attack in attacks)
            {
                if (attack.DoT) continue;

                // Example: hits of 10 and 15 with damage 0.5 give a 12.5 damage extra hit; without
                // the flag every added hit carries the flat damage.
                if (damageAsMultiplier)
                {
                    trueDamage = 0;
                    foreach (Attack.AttackHit hit in attack.Hits)
                    {
                        trueDamage += hit.Damage;
                    }

                    trueDamage *= damage;
                }

                Attack.AttackHit newLastHit = new Attack.AttackHit();
                newLastHit.Damage = trueDamage;
                newLastHit.DamageType = damageType;
                newLastHit.ResourceTargetType = resourceTarget;
                attack.Hits.Add(newLastHit);
            }
        }
        public override void ApplyItemBuff(Synthesis.Item Item){}
    }
}
