/*
 * Tracks a unit's current and maximum health. It raises OnHealthChange on each write and OnDeath
 * when health reaches zero. Values come from StatsComponent changes. On destruction, the health
 * lost is written back into OnGoingStats as CurrentHealthMissing.
 */
using Attributes.Model;
using Characters;
using System;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class HealthComponent : MonoBehaviour
    {
        int currentTempHP;
        [SerializeField] private int currentHealth;
        [SerializeField] private int currentMaxHealth; 
        int baseMax;
        Stats onGoingStats;
        Action<GameObject, int, int> onHealthChange;
        Action onDeath;

        public Stats OnGoingStats { get => onGoingStats; set => onGoingStats = value; }
        public Action<GameObject, int, int> OnHealthChange { get => onHealthChange; set => onHealthChange = value; }

        public int CurrentHealth { 
            get => currentHealth;
            set
            {
                // Listeners get the old value and the new one clamped to 0..max. The stored value
                // is clamped only at max, then reset to 0 after OnDeath, which fires on any write
                // at or below zero.
                OnHealthChange?.Invoke(gameObject, currentHealth, Mathf.Max(0, Mathf.Min(value, CurrentMaxHealth)));
                currentHealth = Mathf.Min(value, CurrentMaxHealth);
                if (currentHealth <= 0)
                {
                    OnDeath?.Invoke();
                    currentHealth = 0;
                }
            }
        }
        public int MissingHealth { get => CurrentMaxHealth - CurrentHealth; }
        public int CurrentMaxHealth { get => currentMaxHealth; set => currentMaxHealth = value; }
        public bool Dead { get => currentHealth <= 0; }
        public Action OnDeath { get => onDeath; set => onDeath = value; }

        #region Unity Methods
        private void Awake()
        {
            var statsComp = GetComponent<StatsComponent>();
            statsComp.OnStatsChange += OnStatsChange;
        }
        #endregion

        private void OnStatsChange(Stats Old, Stats New)
        {
            if (Old == null)
            {
                // The chained assignment runs right to left, so the maximum is set before the
                // setter clamps against it. Carried-over missing health is then subtracted.
                CurrentHealth = baseMax = CurrentMaxHealth = New.Health;
                CurrentHealth -= New.CurrentHealthMissing;
                return;
            }
            {
                var diff = New.Health - Old.Health;
                CurrentMaxHealth += diff;
                CurrentHealth += diff;
            }
        }

        private void OnDestroy()
        {
            // Missing health is kept between 0 and baseMax-1, so baseMax 100 with health 0 stores
            // 99. OnGoingStats must be assigned before destruction.
            OnGoingStats.CurrentHealthMissing = Mathf.Max(0, baseMax - CurrentHealth);
            OnGoingStats.CurrentHealthMissing = Mathf.Min(baseMax-1, OnGoingStats.CurrentHealthMissing);
        }
    }
}
