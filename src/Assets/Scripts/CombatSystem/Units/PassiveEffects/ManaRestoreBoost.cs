/*
 * Boosts the mana the unit receives from heals. Before defense handling, each incoming heal hit
 * that targets mana is multiplied and then has a flat amount added.
 */
using CombatSystem.Contracts;
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Synthesis;
using Abilities;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ManaRestoreBoost")]
    public class ManaRestoreBoost : PassiveEffect
    {
        /// <summary>
        /// The default of 1 leaves amounts unscaled, so only additiveModifier changes them.
        /// </summary>
        [SerializeField] private float multiplier = 1;
        [SerializeField] private int additiveModifier;

        public override void ApplyItemBuff(Item item)
        {
        }

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            ReceiveHealComponent receiveHeal = Unit.GetComponent<ReceiveHealComponent>();

            receiveHeal.PreDefenseEvents += ModifyHeals;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            ReceiveHealComponent receiveHeal = Unit.GetComponent<ReceiveHealComponent>();
            receiveHeal.PreDefenseEvents -= ModifyHeals;
        }

        void ModifyHeals(Heal heal)
        {
            foreach (Heal.HealHit hit in heal.Hits)
            {
                // Hits that target only other resources are left untouched.
                if (hit.resourceTarget.HasFlag(ResourceTarget.Mana))
                {
                    // The multiply comes before the add. With an amount of 10, a multiplier of 1.5
                    // and an additive of 2, the result is 17, whereas the reverse order would give
                    // 18.
                    hit.Amount *= multiplier;
                    hit.Amount += additiveModifier;
                }
            }
        }
    }
}
