using System.Collections.Generic;
using UnityEngine;
using Synthesis;
using System;
using Characters;
using Library;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem
{
    /// <summary>
    /// Describes a heal: where it came from, plus one HealHit for each resource it restores.
    /// </summary>
    public class Heal
    {
        public class HealHit
        {
            public float Amount;
            public float MultiplyingExponent;
            public bool AsMaxPercent;
            /// <summary>
            /// When not set, a hit restores Health.
            /// </summary>
            public ResourceTarget resourceTarget = ResourceTarget.Health;
        }

        /// <summary>
        /// If you want a heal to target dead units or not
        /// </summary>
        [NonSerialized]
        public bool TargetsDead;
        /// <summary>
        /// Source GameObject
        /// </summary>
        [NonSerialized]
        public GameObject Source;
        /// <summary>
        /// Source Item
        /// </summary>
        [NonSerialized]
        public Item SourceItem;
        /// <summary>
        /// Same as the function for Attack.OnAttackReceived
        /// </summary>
        public Action<GameObject, Heal> OnHealReceived;
        /// <summary>
        /// A list of everything that this Heal instance will affect
        /// </summary>
        public List<HealHit> Hits = new List<HealHit>();
    }
}
