/*
 * Raises attack damage according to how many hits an attack has. It subscribes to the unit's
 * AttackFactoryComponent after stat scaling and multiplies each hit's damage. Removal unsubscribes
 * the same handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CombatSystem.Units.UnitComponents;
using Characters;
using Characters.Spells;
using Characters.Stats;
using System.Linq;
using NodeCanvas.Framework;
using ActionBars;
using UnityEngine.UI;
using ParadoxNotion.Serialization;
using TMPro;
using UnityEngine.SceneManagement;
using Synthesis;
using CombatSystem.UI;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.PlayerLogic;
using System.Collections.Generic;


namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/MultiHitDamageBonusPassive")]
    public class MultiHitDamageBonusPassive : PassiveEffect
    {
        [SerializeField] public float perMultiHit;
        [SerializeField] public float baseMultiplier = 1f;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            AttackFactoryComponent AC = Unit.GetComponent<AttackFactoryComponent>();
            AC.PostStatScalingEvents += ApplyToAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            AttackFactoryComponent AC = Unit.GetComponent<AttackFactoryComponent>();
            AC.PostStatScalingEvents -= ApplyToAttack;
        }

        /// <summary>
        /// The preview flag is not checked, so previewed damage and dealt damage get the same
        /// bonus.
        /// </summary>
        void ApplyToAttack(List<Attack> _attacks, bool preview)
        {
            foreach(var attack in _attacks)
            {
                foreach (Attack.AttackHit hit in attack.Hits)
                {
                    // Every hit of an attack is scaled by the same factor. With baseMultiplier 1
                    // and perMultiHit 0.1, a three-hit attack multiplies each hit by 1 + 0.1 * 3 =
                    // 1.3, while a one-hit attack uses 1.1.
                    hit.Damage *= (baseMultiplier + (perMultiHit * attack.Hits.Count));
                }
            }
        }

        public override void ApplyItemBuff(Item Item){}
    }
}
