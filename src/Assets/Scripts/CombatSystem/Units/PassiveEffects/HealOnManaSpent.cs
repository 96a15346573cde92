/*
 * Restores the unit's health in proportion to the mana it loses. It listens to the mana
 * component's change event and turns each drop into a heal.
 */
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Synthesis;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/HealOnManaSpent")]
    public class HealOnManaSpent : PassiveEffect
    {
        [SerializeField]
        public float multiplier;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            ManaComponent manaComponent = Unit.GetComponent<ManaComponent>();
            manaComponent.OnManaChanged += OnManaSpent;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            ManaComponent manaComponent = Unit.GetComponent<ManaComponent>();
            manaComponent.OnManaChanged -= OnManaSpent;
        }

        void OnManaSpent(GameObject Unit, int oldValue, int newValue)
        {

            // Only a drop heals. Mana going from 30 to 22 gives a delta of -8, and with a
            // multiplier of 1.5 that is a 12 health heal. A gain or no change does nothing.
            int deltaValue = newValue - oldValue;
            if (deltaValue < 0)
            {
                // This uses the Unit passed by the event, so the asset keeps no per-unit field.
                Unit.GetComponent<ReceiveHealComponent>().ReceiveHeal(Unit.GetComponent<HealFactoryComponent>().CreateHeal((-deltaValue) * multiplier,
                    ResourceTarget.Health, Characters.Stats.Stat.None, 1, 1, null, false, false)[0]);
            }
        }

        public override void ApplyItemBuff(Item Item)
        {
        }
    }
}
