/*
 * Tracks a unit's current and maximum mana in step with StatsComponent and raises OnManaChanged on
 * each write. When destroyed, it records the mana spent into OnGoingStats.
 */
using Characters;
using System;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class ManaComponent : MonoBehaviour
    {
        [SerializeField] int currentMana;
        [SerializeField] int currentMaxMana;
        int baseMax;
        Stats onGoingStats;
        Action<GameObject, int, int> onManaChanged;

        public Stats OnGoingStats { get => onGoingStats; set => onGoingStats = value; }
        public Action<GameObject, int, int> OnManaChanged { get => onManaChanged; set => onManaChanged = value; }

        public int CurrentMana { 
            get => currentMana;
            set
            {
                // Only the upper bound is applied, so a write below zero is stored and reported as
                // is. There is no death-like event for mana.
                OnManaChanged?.Invoke(gameObject, currentMana, Mathf.Min(value, currentMaxMana));
                currentMana = Mathf.Min(value, currentMaxMana);
            }
        }
        public int MissingMana { get => CurrentMaxMana - CurrentMana; }
        public int CurrentMaxMana { get => currentMaxMana; set => currentMaxMana = value; }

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
                // Right-to-left assignment sets the maximum before the setter clamps. The mana
                // missing from an earlier use of these stats is then subtracted.
                CurrentMana = baseMax = CurrentMaxMana = New.Mana;
                CurrentMana -= New.CurrentManaMissing;
                return;
            }
            {
                var diff = New.Mana - Old.Mana;
                CurrentMaxMana += diff;
                CurrentMana += diff;
            }
        }
        
        private void OnDestroy()
        {
            // Unlike health, only the lower bound of 0 is kept here.
            OnGoingStats.CurrentManaMissing = Mathf.Max(0, baseMax - CurrentMana);
        }
    }
}
