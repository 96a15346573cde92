/*
 * Buffs a unit's stats whenever it produces heals. It hooks the unit's HealFactoryComponent after
 * stat scaling and sums the health-targeting amount of every hit in the heals. When that sum is
 * non-zero, it adds a stat buff equal to a flat base plus the sum times the multiplier.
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
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/StatBuffOnHealMade")]
    public class StatBuffOnHealMade : PassiveEffect
    {
        [SerializeField] int Duration;
        [SerializeField, BitMask(typeof(Stat))] Stat statsToBuff;
        [SerializeField, BitMask(typeof(Stat))] Stat statScaling;
        [SerializeField] bool itemScaling = true;
        [SerializeField] public float multiplier;
        [SerializeField] public float baseAmount;
        [SerializeField] Buff.MergeType mergeType;
        [SerializeField] string buffNameKey;
        [SerializeField] string buffDescriptionKey;
        [SerializeField] bool purgable;

        GameObject unit;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            this.unit = Unit;
            HealFactoryComponent healFactory = Unit.GetComponent<HealFactoryComponent>();
            healFactory.PostStatScalingEvents += OnHeal;

            if(itemScaling && item != null)
            {
                // Only the proportional part is scaled by item quality, and the change is written
                // into the stored multiplier. baseAmount is left unchanged.
                multiplier *= item.QualityModifier;
            }
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            HealFactoryComponent healFactory = Unit.GetComponent<HealFactoryComponent>();
            healFactory.PostStatScalingEvents -= OnHeal;
        }

        void OnHeal(List<Heal> Heals)
        {
            float amount = 0;
            foreach(Heal heal in Heals)
            {
                foreach(Heal.HealHit hit in heal.Hits)
                {
                    // A hit counts when its resource target includes the Health flag.
                    if((hit.resourceTarget & ResourceTarget.Health) != 0)
                    {
                        amount += hit.Amount;
                    }
                }
            }

            if(amount != 0)
            {
                // With baseAmount 2, multiplier 0.5 and 20 healed, the buff amount is 2 + 20 * 0.5
                // = 12. The base is granted only when some health is healed. The first boolean is
                // always false, while purgable comes from the asset.
                List<StatBuff> buffs = unit.GetComponent<StatBuffFactoryComponent>().CreateBuff(baseAmount + amount*multiplier,Duration,statScaling,statsToBuff,1, null,mergeType, buffNameKey,buffDescriptionKey,false,purgable);
                unit.GetComponent<BuffManager>().Add(buffNameKey,buffs[0]);
            }
        }


        public override void ApplyItemBuff(Item Item){}
    }
}
