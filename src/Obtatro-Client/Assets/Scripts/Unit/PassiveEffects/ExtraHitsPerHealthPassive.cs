/*
 * Adds extra hits to the unit's attacks, one for every healthPerHit of health the attacker has, or
 * is missing. At the pre-stat-scaling stage, it reads the HealthComponent of the first attack's
 * source. It turns current or missing health into an absolute amount or a fraction of max, and
 * divides by healthPerHit. It then appends that many identical hits to each attack, stopping at
 * the first DoT attack.
 */
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ExtraHitsPerHealthPassive")]
    public class ExtraHitsPerHealthPassive :  PassiveEffect
    {
        [SerializeField] public float damage;
        [SerializeField] private bool damageAsMultiplier;
        [SerializeField] Attack.DamageType damageType;
        [SerializeField] private ResourceTarget resourceTarget;
        
        [SerializeField] private bool healthMissing;
        [SerializeField] private float healthPerHit;
        [SerializeField] private bool healthAsPercentage;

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
            
            // The count comes from the first attack's source and is reused for every attack in the
            // list.
            HealthComponent healthComponent = attacks[0].Source.GetComponent<HealthComponent>();

            
            // The float cast makes the ratio a real division, so 40 of 100 health gives 0.4.
            float healthValue = healthAsPercentage ? (float) healthComponent.CurrentHealth/healthComponent.CurrentMaxHealth : healthComponent.CurrentHealth;
            
            if (healthMissing) healthValue = -healthValue +
                                             (healthAsPercentage ? 1 : healthComponent.CurrentMaxHealth);

            // Truncated toward zero. Example: max 100, current 40, healthMissing on, absolute
            // values, healthPerHit 25: missing 60 / 25 = 2.4, so 2 hits; as fractions 0.6 / 0.25
            // also gives 2.
            int ExtraHitCount = (int) (healthValue / healthPerHit);
            
            
            // Without damageAsMultiplier, every added hit on every attack carries this flat
            // damage.
            float trueDamage = damage;

            foreach (Attack attack in attacks)
            {
                // A DoT attack ends the pass, leaving later attacks without extra hits.
                if (attack.DoT) return;

                if (damageAsMultiplier)
                {
                    trueDamage = 0;
                    foreach (Attack.AttackHit hit in attack.Hits)
                    {
                        trueDamage += hit.Damage;
                    }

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
