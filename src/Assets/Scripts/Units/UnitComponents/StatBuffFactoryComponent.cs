/*
 * Builds StatBuff lists for this unit and scales them by its stats. CreateBuff fills count
 * identical buffs from its arguments and lets PreStatScalingEvents change the raw list. It then
 * multiplies each buff's Amount once per selected scaling stat and passes the result to
 * PostStatScalingEvents. Finally it announces the creating GameObject through OnBuffCreatedEvents.
 * Component lookups happen in Awake, so CreateBuff must not be called before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Characters;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using Characters.Stats;

namespace CombatSystem.Units.UnitComponents
{
    public class StatBuffFactoryComponent : MonoBehaviour
    {
        Action<List<StatBuff>> preStatScalingEvents;
        Action<List<StatBuff>> postStatScalingEvents;
        Action<GameObject> onBuffCreatedEvents; 
        public Action<List<StatBuff>> PreStatScalingEvents { get => preStatScalingEvents; set => preStatScalingEvents = value; }
        public Action<List<StatBuff>> PostStatScalingEvents { get => postStatScalingEvents; set => postStatScalingEvents = value; }
        public Action<GameObject> OnBuffCreatedEvents { get => onBuffCreatedEvents; set => onBuffCreatedEvents = value; }

        StatsComponent stats;
        HealthComponent health;
        ManaComponent mana;

        #region Unity Methods
        private void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
            mana = GetComponent<ManaComponent>();
        }
        #endregion

        /// <summary>
        /// scaling picks the stats that grow the buff, while statType is the stat the buff itself
        /// affects. A count of 0 still raises all three events.
        /// </summary>
        public List<StatBuff> CreateBuff(float buffAmount, int duration, Stat scaling, Stat statType, int count, Synthesis.Item sourceItem, Buff.MergeType mergeType, string buffNameKey, string buffDescriptionKey, bool cleansable, bool purgeable)
        {
            List<StatBuff> buffs = new List<StatBuff>();
            for (int i = 0; i < count; i++)
            {
                StatBuff buff = new StatBuff();
                buff.Amount = buffAmount;
                buff.Duration = duration;
                buff.BuffMergeType = mergeType;

                buff.BuffNameKey = buffNameKey;

                buff.Source = gameObject;
                buff.SourceItem = sourceItem;

                buff.Stats = statType;

                buff.Cleanseable = cleansable;
                buff.Purgeable = purgeable;

                buffs.Add(buff);
            }

            // Pre listeners run before scaling, so any buffs they add or change are scaled too.
            PreStatScalingEvents?.Invoke(buffs);

            foreach (var buff in buffs)
            {
                {

                    // Unlike heals, each selected stat multiplies Amount by 1.1 raised to the stat
                    // over 100 and truncates to an integer at once. With Amount 10, Attack 200
                    // gives 10 × 1.21 = 12.1, kept as 12; Defense 100 then gives 13.2, kept as 13.
                    // Because truncation follows every step, a small amount may not grow at all,
                    // as 1 × 1.05 stays 1.
                    if ((scaling & Stat.attack) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, stats.UnitStats.Attack / 100f));
                    }
                    if ((scaling & Stat.defense) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, stats.UnitStats.Defense / 100f));
                    }
                    if ((scaling & Stat.speed) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, stats.UnitStats.Speed / 100f));
                    }
                    if ((scaling & Stat.health) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, stats.UnitStats.Health / 100f));
                    }
                    if ((scaling & Stat.mana) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, stats.UnitStats.Mana / 100f));
                    }
                    // The health and mana flags read live values at call time.
                    if ((scaling & Stat.currentHealth) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, health.CurrentHealth / 100f));
                    }
                    if ((scaling & Stat.currentMana) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, mana.CurrentMana / 100f));
                    }
                    if ((scaling & Stat.missingHealth) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, health.MissingHealth / 100f));
                    }
                    if ((scaling & Stat.missingMana) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, mana.MissingMana / 100f));
                    }
                    if ((scaling & Stat.totalHealth) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, health.CurrentMaxHealth / 100f));
                    }
                    if ((scaling & Stat.totalMana) != 0)
                    {
                        buff.Amount = (int)(buff.Amount * Mathf.Pow(1.1f, mana.CurrentMaxMana / 100f));
                    }

                    // Item quality multiplies and truncates like the others, and it is skipped
                    // when there is no source item.
                    if ((scaling & Stat.itemQuality) != 0 && sourceItem != null)
                    {
                        buff.Amount = (int)(buff.Amount * sourceItem.QualityModifier);
                    }
                }
            }

            PostStatScalingEvents?.Invoke(buffs);

            // Fires once per call with the creating GameObject, after the buff list is final.
            OnBuffCreatedEvents?.Invoke(gameObject);

            return buffs;
        }
    }
}
