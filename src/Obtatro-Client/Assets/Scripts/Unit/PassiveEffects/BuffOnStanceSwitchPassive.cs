/*
 * Applies a configured buff to a unit each time that unit's BuffManager raises OnStanceChange.
 * ApplyToUnit subscribes the handler and RemoveFromUnit unsubscribes it, so the two calls are
 * paired per unit; ApplyItemBuff does nothing.
 */
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;

using UnityEngine;
using System;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/BuffOnStanceSwitch")]
    public class BuffOnStanceSwitchPassive : PassiveEffect
    {
        [SerializeField] private PassiveAsBuff buff;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            BuffManager buffManager = Unit.GetComponent<BuffManager>();
            buffManager.OnStanceChange += ApplyBuff;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {

            BuffManager buffManager = Unit.GetComponent<BuffManager>();
            buffManager.OnStanceChange -= ApplyBuff;
        }
        
        public override void ApplyItemBuff(Synthesis.Item Item){}

        void ApplyBuff(GameObject targetUnit)
        {
            // The unit reported by the event is both arguments to Apply, so the unit applies the
            // buff to itself.
            buff.Apply(targetUnit, targetUnit);
        }
    }
}
