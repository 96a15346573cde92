/*
 * Appends one extra hit to each attack the unit builds, at the attack factory's pre-stat-scaling
 * stage. The hit uses the configured damage type and resource target. Its damage is the flat
 * damage value, or, with damageAsMultiplier, that value times the sum of the attack's existing hit
 * damage.
 */
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ExtraHitPassive")]
    public class ExtraHitPassive : PassiveEffect
    {
        [SerializeField] public float damage;
        [SerializeField] Attack.DamageType damageType;
        [SerializeField] private bool damageAsMultiplier;

        [SerializeField] private ResourceTarget resourceTarget;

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
            // The preview flag is not checked, so previews get the extra hit as well.
            float trueDamage = damage;

            foreach (Attack attack in attacks)
            {
                // Meeting a DoT attack ends the whole pass, so attacks later in the list get no
                // hit either.
                if (attack.DoT) return;
                
                if (damageAsMultiplier)
                {
                    trueDamage = 0;
                    foreach(Attack.AttackHit hit in attack.Hits)
                    {
                        trueDamage += hit.Damage;
                    }

                    // Example: hits of 8 and 12 with damage 0.25 yield a 5 damage extra hit.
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
