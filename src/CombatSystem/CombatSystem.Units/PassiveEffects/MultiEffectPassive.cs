/*
 * Groups several passive effects into one asset. Every call to apply, remove, buff an item or set
 * the source is passed to each listed passive in list order, so the group behaves as a single
 * passive.
 */
using UnityEngine;
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using Characters;
using Characters.Spells;
using Characters.Stats;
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
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/MultiEffectPassive")]
    public class MultiEffectPassive : PassiveEffect
    {
        /// <summary>
        /// The child assets are called directly. This class adds no behaviour of its own beyond
        /// forwarding calls.
        /// </summary>
        [SerializeField] private List<PassiveEffect> passives;
        public override void ApplyItemBuff(Item item){
            foreach(PassiveEffect p in passives){
                p.ApplyItemBuff(item);
            }
        }
        public override void ApplyToUnit(GameObject Unit, Item item = null){
            foreach(PassiveEffect p in passives){
                p.ApplyToUnit(Unit, item);
            }
        }
        public override void RemoveFromUnit(GameObject Unit){
            foreach(PassiveEffect p in passives){
                p.RemoveFromUnit(Unit);
            }
        }
        public override void SetPassiveSource(GameObject source)
        {
            // The base call stores the source on the group as well, so PassiveSource reads the
            // same on the group and on each child.
            base.SetPassiveSource(source);
            foreach (PassiveEffect p in passives)
            {
                p.SetPassiveSource(source);
            }
        }
    }
}
