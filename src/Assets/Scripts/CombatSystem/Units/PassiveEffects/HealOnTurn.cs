/*
 * At the start of each of the unit's turns, heals it through its own heal factory. The multiplier
 * is used as the base amount, scaled by the chosen stats and optionally treated as a max-percent
 * heal.
 */
using CombatSystem.Contracts;
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Synthesis;
using Abilities;
using Characters.Stats;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/HealOnTurn")]
    public class HealOnTurn : PassiveEffect
    {
        /// <summary>
        /// This is CreateHeal's first argument, read as a flat amount or a percent depending on
        /// AsMaxPercent.
        /// </summary>
        [SerializeField] private float multiplier;
        [SerializeField] private ResourceTarget resourceTarget;
        /// <summary>
        /// This is a Stat bit mask, so several stats can be chosen. It is handed unchanged to
        /// CreateHeal.
        /// </summary>
        [SerializeField, BitMask(typeof(Stat))] private Stat statScaling;
        [SerializeField] private bool AsMaxPercent;


        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            TurnTakingComponent turnTaking = Unit.GetComponent<TurnTakingComponent>();
            turnTaking.OnTurnStart += OnTurn;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            TurnTakingComponent turnTaking = Unit.GetComponent<TurnTakingComponent>();
            turnTaking.OnTurnStart -= OnTurn;
        }

        void OnTurn(GameObject Unit)
        {
            // The heal is created and received by the same unit, and only the first heal returned
            // is applied.
            Unit.GetComponent<ReceiveHealComponent>().ReceiveHeal(Unit.GetComponent<HealFactoryComponent>().CreateHeal(multiplier,
                resourceTarget, statScaling, 1, 1, null, false, AsMaxPercent)[0]);
        }

        public override void ApplyItemBuff(Item Item)
        {
        }
    }
}
