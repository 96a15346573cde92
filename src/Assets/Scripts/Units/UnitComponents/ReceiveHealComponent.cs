/*
 * Applies an incoming Heal to this unit's health and mana after letting listeners adjust it. Dead
 * units are skipped unless the heal targets the dead.
 */
using System;
using UnityEngine;
using CombatSystem.UI;
using Attributes.Model;
using Characters;
using Attributes.Ranks;
using Characters.Abilities;
using SynthesisExtensions;
using System.Linq;

namespace CombatSystem.Units.UnitComponents
{
    public class ReceiveHealComponent : MonoBehaviour
    {
        HealthComponent health;
        ManaComponent mana;
        StatsComponent stats;
        Action<Heal> preDefenseEvents;
        Action<Heal> postDefenseEvents;

        public Action<Heal> PreDefenseEvents { get => preDefenseEvents; set => preDefenseEvents = value; }
        public Action<Heal> PostDefenseEvents { get => postDefenseEvents; set => postDefenseEvents = value; }

        #region Unity Methods
        private void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
            mana = GetComponent<ManaComponent>();
        }
        #endregion

        public void ReceiveHeal(Heal heal)
        {
            if (!heal.TargetsDead && GetComponent<HealthComponent>().Dead)
            {
                return;
            }

            PreDefenseEvents?.Invoke(heal);
            // Both hooks fire back to back, with no step between them.
            PostDefenseEvents?.Invoke(heal);

            foreach (var hit in heal.Hits)
            {
                // Each exponent step is a factor of 1.24. The amount is raised to at least 1
                // before any percent conversion.
                hit.Amount *= Mathf.Pow(1.24f, hit.MultiplyingExponent);
                hit.Amount = Mathf.Max(1, hit.Amount);
                if ((hit.resourceTarget & ResourceTarget.Health) != 0)
                {
                    // With AsMaxPercent, Amount is a percentage of the maximum, so 10 on a unit
                    // with 200 maximum health heals 20. The setter caps the result at the maximum.
                    health.CurrentHealth += (int)(hit.Amount*(hit.AsMaxPercent ? health.CurrentMaxHealth/100.0f : 1));
                } 
                if ((hit.resourceTarget & ResourceTarget.Mana) != 0)
                {
                    mana.CurrentMana += (int)(hit.Amount * (hit.AsMaxPercent ? mana.CurrentMaxMana/100.0f : 1));
                }
            }

            heal.OnHealReceived?.Invoke(gameObject, heal);
        }
    }
}
