/*
 * Wraps a PassiveEffect so it lasts only as long as a buff. Add applies the passive to the target,
 * with a null second argument, and ties Remove to the buff's end. Remove calls base Remove, drops
 * the buff from the target's BuffManager and takes the passive off the unit. Merge only defers to
 * Buff.
 */
using CombatSystem.Units.PassiveEffects;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents.BuffsAndDebuffs
{
    [System.Serializable]
    public class PassiveAsBuff : Buff
    {
        [SerializeField]
        private PassiveEffect passive;

        public PassiveEffect Passive { get => passive; set => passive = value; }

        public override void Add(GameObject target)
        {
            base.Add(target);
            OnBuffEnd += Remove;
            Passive.ApplyToUnit(target, null);
        }
        public override void Remove(GameObject target)
        {
            base.Remove(target);
            target.GetComponent<BuffManager>().Remove(BuffNameKey);
            Passive.RemoveFromUnit(target);
        }
        public override void Merge(Buff newBuff, GameObject target)
        {
            base.Merge(newBuff, target);
        }
    }
}
