/*
 * Grants a stat buff while the unit's health, or its mana, lies within a percentage band of its
 * maximum. It listens to the chosen resource's change event and acts only when a change crosses an
 * edge of the band. Entering the band creates and adds a buff; leaving it removes the last buff
 * created. The buff amount is fixed at apply time and can be scaled by item quality.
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
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/StatBuffOnHeal")]
    public class StatBuffAtDamageOrManaThreshold : PassiveEffect
    {
        [SerializeField] int Duration;
        [SerializeField, BitMask(typeof(Stat))] Stat statsToBuff;
        [SerializeField, BitMask(typeof(Stat))] Stat statScaling;
        [SerializeField] bool itemScaling = true;
        [SerializeField] public float amount;
        [SerializeField] Buff.MergeType mergeType;
        [SerializeField] string buffNameKey;
        [SerializeField] string buffDescriptionKey;
        [SerializeField] bool purgable;
        [SerializeField] bool dispellable;
        /// <summary>
        /// Band bounds as percentages of the maximum; both bounds are inclusive.
        /// </summary>
        [SerializeField] int minimumPercent;
        [SerializeField] int maximumPercent;
        [SerializeField] bool healthInsteadOfMana = true;

        /// <summary>
        /// These fields live on the asset itself, so they hold the unit, buff and amount from the
        /// most recent ApplyToUnit call.
        /// </summary>
        GameObject unit;
        StatBuff buff;
        float scaledAmount;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            this.unit = Unit;
            if (healthInsteadOfMana)
            {
                HealthComponent HC = Unit.GetComponent<HealthComponent>();
                HC.OnHealthChange += OnValueChange;
            }
            else
            {
                ManaComponent MC = Unit.GetComponent<ManaComponent>();
                MC.OnManaChanged += OnValueChange;
            }

            // Reset on every apply, so an apply without an item does not keep an earlier item's
            // scaling. For example, amount 10 with QualityModifier 1.5 gives 15.
            scaledAmount = amount;
            if(itemScaling && item != null)
            {
                scaledAmount = amount * item.QualityModifier;
            }
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            if (healthInsteadOfMana)
            {
                HealthComponent HC = Unit.GetComponent<HealthComponent>();
                HC.OnHealthChange -= OnValueChange;
            }
            else
            {
                ManaComponent MC = Unit.GetComponent<ManaComponent>();
                MC.OnManaChanged -= OnValueChange;
            }
        }

        void OnValueChange(GameObject Source, int oldValue, int newValue)
        {

            float maxValue = 0;

            if (healthInsteadOfMana)
            {
                maxValue = Source.GetComponent<HealthComponent>().CurrentMaxHealth;
            }
            else
            {
                maxValue = Source.GetComponent<ManaComponent>().CurrentMaxMana;
            }

            // The multiplication by 100 happens in integer math before the float division by the
            // maximum. On 200 max health, a drop from 120 to 80 gives 60 percent and then 40
            // percent.
            float oldPercent = 100 * oldValue/maxValue;
            float newPercent = 100 * newValue/maxValue;

            bool wasInPercentRange = oldPercent >= minimumPercent && oldPercent <= maximumPercent;
            bool isInPercentRange = newPercent >= minimumPercent && newPercent <= maximumPercent;

            // Changes that stay inside the band, or stay outside it, do nothing, so a buff is only
            // added or removed when an edge is crossed.
            if((wasInPercentRange && isInPercentRange) || (!wasInPercentRange && !isInPercentRange))
            {
                return;
            }
            
            // With minimumPercent 0 and maximumPercent 50, the drop from 60 to 40 percent enters
            // the band and adds a buff. Healing back above 50 percent takes the else branch and
            // removes it.
            if(!wasInPercentRange && isInPercentRange)
            {
                // Only the first buff returned is kept; it is added under buffNameKey.
                List<StatBuff> buffs = unit.GetComponent<StatBuffFactoryComponent>().CreateBuff(scaledAmount,Duration,statScaling,statsToBuff,1,null,mergeType, buffNameKey,buffDescriptionKey,dispellable,purgable);
                buff = buffs[0];
                unit.GetComponent<BuffManager>().Add(buffNameKey,buff);
            }
            else
            {
                // Leaving the band before any buff was made does nothing, because buff is still
                // null.
                buff?.Remove(unit);
            }
        }


        public override void ApplyItemBuff(Item Item){}
    }
}
