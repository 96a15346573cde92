/*
 * Holds a copy of a unit's Stats and reports each replacement through OnStatsChange as old then
 * new, with old null on the first set. SetStats also passes Speed to TurnTakingComponent.
 */
using Characters;
using System;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class StatsComponent : MonoBehaviour
    {
        Stats unitStats;

        public Action<Stats, Stats> OnStatsChange;

        public Stats UnitStats { get => unitStats; 
            set
            {
                OnStatsChange.Invoke(unitStats, value);
                unitStats = value;
            }
        }


        public void SetStats(Stats stats)
        {
            UnitStats = Instantiate(stats);
            GetComponent<TurnTakingComponent>().Speed = stats.Speed;
        }
    }
}
