/*
 * Serializable settings an action hands to targetting: which units are eligible, whether dead ones
 * may be picked, and a range.
 */
using System;
using UnityEngine;

namespace CombatSystem.Units
{
    [Serializable()]
    public class TargetRestriction
    {
        [Serializable()]
        public enum TargetType
        {
            SingleAlly,
            SingleEnemy,
            EnemyArea,
            AllAllies,
            AllEnemies,
            All,
            Self,
            None
        }
        public bool CanTargetDead;
        public TargetType Type;
        public float Range;
    }
}
