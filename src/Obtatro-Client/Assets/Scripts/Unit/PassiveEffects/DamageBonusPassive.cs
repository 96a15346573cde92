/*
 * Multiplies the damage of every hit whose damage type shares at least one flag with the
 * configured mask. It runs at the attack factory's post-stat-scaling stage and does not check the
 * preview flag, so previewed attacks are scaled too.
 */
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/DamageBonusPassive")]
    public class DamageBonusPassive : PassiveEffect
    {
        [SerializeField][BitMask(typeof(Attack.DamageType))] private Attack.DamageType damageType;
        [SerializeField] public float multiplier;


        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            
            AttackFactoryComponent factory = Unit.GetComponent<AttackFactoryComponent>();

            factory.PostStatScalingEvents += ApplyToAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            AttackFactoryComponent factory = Unit.GetComponent<AttackFactoryComponent>();


            factory.PostStatScalingEvents -=
                ApplyToAttack;
        }


        void ApplyToAttack(List<Attack> attacks, bool preview)
        {
            
            foreach(Attack attack in attacks)
            {
                foreach (Attack.AttackHit hit in attack.Hits)
                {
                
                    // Any overlapping bit counts, so a mask of two types matches hits of either;
                    // with multiplier 1.5 a 10 damage hit becomes 15.
                    if ((hit.DamageType & damageType) != 0)
                    {
                        hit.Damage *= multiplier;
                    }

                }
            }
        }
        public override void ApplyItemBuff(Synthesis.Item Item){}
    }
}
