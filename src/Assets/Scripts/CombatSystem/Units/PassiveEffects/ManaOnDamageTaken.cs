/*
 * Converts health damage the unit takes into mana. After defense, it sums the hits that target
 * health and restores mana by that sum times the multiplier. Depending on a flag, the mana goes
 * either to the unit that was hit or to PassiveSource. The chosen object both creates and receives
 * the mana heal.
 */
using UnityEngine;
using CombatSystem.Contracts;
using Characters.UnitComponents;
using Synthesis;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ManaOnDamageTaken")]
    public class ManaOnDamageTaken : PassiveEffect
    {
        [SerializeField]
        private float multiplier;
        [SerializeField]
        private bool restoresSourceMana;
        [SerializeField]
        private bool AsMaxPercent;

        private GameObject unit;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            unit = Unit;
            ReceiveAttackComponent receiveAttack = Unit.GetComponent<ReceiveAttackComponent>();
            receiveAttack.PostDefenseEvents += OnAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            ReceiveAttackComponent receiveAttack = Unit.GetComponent<ReceiveAttackComponent>();
            receiveAttack.PostDefenseEvents -= OnAttack;
        }

        void OnAttack(Attack attack)
        {
            float totalDamage = 0;
            foreach (Attack.AttackHit hit in attack.Hits)
            {
                // HasFlag also matches hits aimed at health plus another resource, and their full
                // damage counts.
                if (hit.ResourceTargetType.HasFlag(ResourceTarget.Health))
                    totalDamage += hit.Damage;
            }

            // For example, hits of 12 health damage and 5 mana-only damage give 12, and a
            // multiplier of 0.5 restores 6 mana. A total of zero restores nothing.
            if (totalDamage != 0)
            {
                // The chosen object needs both a HealFactoryComponent and a ReceiveHealComponent,
                // because it builds the heal and also takes it.
                GameObject target = restoresSourceMana ? PassiveSource : unit;

                System.Collections.Generic.List<Heal> manaHeal =
                    target.
                    GetComponent<HealFactoryComponent>().
                    CreateHeal(
                        totalDamage * multiplier,
                        ResourceTarget.Mana, Characters.Stats.Stat.None, 1, 1,
                        null, false, AsMaxPercent);

                // Only the first heal returned is applied.
                target.GetComponent<ReceiveHealComponent>().ReceiveHeal(manaHeal[0]);
            }
        }

        public override void ApplyItemBuff(Item Item)
        {
        }
    }
}
