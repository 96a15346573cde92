using System;
using System.Collections.Generic;
using UnityEngine;
using Characters;
using Synthesis;
using Library;
using CombatSystem.Modifiers;
using CombatSystem.Units;
using CombatSystem.Units.UnitComponents;
using Synthesis.StatusEffects;

namespace CombatSystem
{
    public class Attack
    {
        /// <summary>
        /// Each value is a single bit, so a hit can carry several types: Fire | Water = 2 | 4 = 6.
        /// </summary>
        public enum DamageType {
            Physical = 1 << 0,
            Fire = 1 << 1,
            Water = 1 << 2,
            Holy = 1 << 3,
            DamageOverTime = 1 << 4
        }

        /// <summary>
        /// Serializable, so hits can be edited in the inspector.
        /// </summary>
        [System.Serializable]
        public class AttackHit
        {
            public float Damage;
            public float MultiplyingExponent;
            /// <summary>
            /// BitMask lets the inspector tick several flags at once.
            /// </summary>
            [BitMask(typeof(DamageType))]
            public DamageType DamageType;
            [BitMask(typeof(ResourceTarget))]
            public ResourceTarget ResourceTargetType;
        }

        /// <summary>
        /// The attacking entity's GameObject
        /// </summary>
        [NonSerialized]
        public GameObject Source;
        /// <summary>
        /// The attacking entity's Item
        /// </summary>
        [NonSerialized]
        public Item SourceItem;
        /// <summary>
        /// Invoked when the attack is received.
        /// real param is the attacked GameObject, the Attack is this.
        /// </summary>
        public Action<GameObject, Attack> OnAttackReceived;
        /// <summary>
        /// Used by damage calculation to determine if the element colors are right
        /// </summary>
        public bool DoT = false;
        /// <summary>
        /// A list of everything that this Attack instance will affect
        /// </summary>
        public List<AttackHit> Hits = new List<AttackHit>();
    }
}
