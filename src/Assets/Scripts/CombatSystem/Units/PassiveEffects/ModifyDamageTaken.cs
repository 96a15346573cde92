/*
 * Scales the damage of each hit the unit receives, after defense, whenever the hit's damage type
 * shares any flag with the chosen types.
 */
using CombatSystem.Contracts;
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Synthesis;
using Abilities;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ModifyDamageTaken")]
    public class ModifyDamageTaken : PassiveEffect
    {
        [SerializeField] private float damageMultiplier;
        /// <summary>
        /// This is a bit mask of damage types, so several types can be chosen together.
        /// </summary>
        [SerializeField, BitMask(typeof(Attack.DamageType))] private Attack.DamageType affectedTypes;

        private GameObject unit;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            unit = Unit;
            ReceiveAttackComponent receiveAttack = unit.GetComponent<ReceiveAttackComponent>();
            receiveAttack.PostDefenseEvents += ModifyAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            ReceiveAttackComponent receiveAttack = Unit.GetComponent<ReceiveAttackComponent>();
            receiveAttack.PostDefenseEvents -= ModifyAttack;
        }

        void ModifyAttack(Attack attack)
        {
            foreach (Attack.AttackHit hit in attack.Hits)
            {
                // Any overlap is enough. With affectedTypes set to Fire, a hit flagged Fire and
                // DamageOverTime is scaled, while an empty mask matches nothing.
                if ((hit.DamageType & affectedTypes) != 0)
                {
                    // A multiplier of 0.5 halves the matching damage and 2 doubles it.
                    hit.Damage *= damageMultiplier;
                }
            }
        }

        public override void ApplyItemBuff(Item Item)
        {
        }
    }
}
