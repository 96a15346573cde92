/*
 * Builds lists of Heal objects for this unit and scales them by its own stats. CreateHeal makes
 * the heals and their hits, then lets PreStatScalingEvents change the raw list. It then adds
 * stat-based growth to each hit's MultiplyingExponent and applies item quality to Amount. Finally
 * it passes the scaled list to PostStatScalingEvents. ReceiveHealComponent later turns that
 * exponent into a multiplier. The stats, health and mana components are looked up once in Awake,
 * so CreateHeal must not run before Awake.
 */
using Attributes.Model;
using Characters;
using Characters.Stats;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using SynthesisExtensions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class HealFactoryComponent : MonoBehaviour
    {
        Action<List<Heal>> preStatScalingEvents;
        Action<List<Heal>> postStatScalingEvents;
        public Action<List<Heal>> PreStatScalingEvents { get => preStatScalingEvents; set => preStatScalingEvents = value; }
        public Action<List<Heal>> PostStatScalingEvents { get => postStatScalingEvents; set => postStatScalingEvents = value; }

        StatsComponent stats;
        HealthComponent health;
        ManaComponent mana;

        float healthHealMultiplier;
        float manaHealMultiplier;

        #region Unity Methods
        private void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
            mana = GetComponent<ManaComponent>();
        }
        #endregion

        /// <summary>
        /// Returns count heals, each with hitCount hits carrying baseHealRatio as their Amount. For
        /// example, count 2 and hitCount 3 give two heals of three hits each. Count 0 gives an
        /// empty list, but both event hooks still fire with it.
        /// </summary>
        public List<Heal> CreateHeal(float baseHealRatio, ResourceTarget resourceTarget, Stat scaling, int count, int hitCount, Synthesis.Item sourceItem, bool targetsDead, bool asPercent)
        {
            List<Heal> heals = new List<Heal>();
            for (int i = 0; i < count; i++)
            {
                Heal heal = new Heal();
                for (int j = 0; j < hitCount; j++)
                {
                    // Every hit of every heal starts with the same amount, target and percent
                    // flag; any differences come only from listeners or scaling.
                    heal.Hits.Add(new Heal.HealHit());
                    heal.Hits[j].Amount = baseHealRatio;
                    heal.Hits[j].resourceTarget = resourceTarget;
                    heal.Hits[j].AsMaxPercent = asPercent;
                }
                heal.Source = gameObject;
                heal.SourceItem = sourceItem;
                heal.TargetsDead = targetsDead;
                heals.Add(heal);
            }

            // Listeners run before scaling, so any heals or hits they add or change are scaled
            // like the rest.
            PreStatScalingEvents?.Invoke(heals);

            foreach (var heal in heals)
            {
                {
                    // Scaling is a flag set: each selected stat adds one hundredth of its value to
                    // every hit's exponent, and the additions sum. With Attack 150 and Defense 50
                    // selected, each hit gains 2.0. ReceiveHealComponent turns that into a factor
                    // of 1.24 squared, about 1.54.
                    if ((scaling & Stat.attack) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += stats.UnitStats.Attack/100f;
                        }
                    }
                    if ((scaling & Stat.defense) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += stats.UnitStats.Defense/100f;
                        }
                    }
                    if ((scaling & Stat.speed) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += stats.UnitStats.Speed/100f;
                        }
                    }
                    if ((scaling & Stat.health) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += stats.UnitStats.Health/100f;
                        }
                    }
                    if ((scaling & Stat.mana) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += stats.UnitStats.Mana/100f;
                        }
                    }
                    // The resource-based flags read live values at call time, so the same heal
                    // scales differently as the unit's health or mana changes.
                    if ((scaling & Stat.currentHealth) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += health.CurrentHealth/100f;
                        }
                    }
                    if ((scaling & Stat.currentMana) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += mana.CurrentMana/100f;
                        }
                    }
                    if ((scaling & Stat.missingHealth) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += health.MissingHealth/100f;
                        }
                    }
                    if ((scaling & Stat.missingMana) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += mana.MissingMana/100f;
                        }
                    }
                    if ((scaling & Stat.totalHealth) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += health.CurrentMaxHealth/100f;
                        }
                    }
                    if ((scaling & Stat.totalMana) != 0)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.MultiplyingExponent += mana.CurrentMaxMana/100f;
                        }
                    }
                    // Item quality multiplies Amount directly instead of the exponent, and it is
                    // skipped when there is no source item.
                    if ((scaling & Stat.itemQuality) != 0 && sourceItem != null)
                    {
                        foreach (var hit in heal.Hits)
                        {
                            hit.Amount *= sourceItem.QualityModifier;
                        }
                    }
                }
            }

            // Post listeners see the final scaled values, which are also what the caller receives.
            PostStatScalingEvents?.Invoke(heals);

            return heals;
        }
    }
}
