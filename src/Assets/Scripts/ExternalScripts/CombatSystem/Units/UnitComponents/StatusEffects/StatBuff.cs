/*
 * A buff that adds a flat Amount to each stat flagged in Stats for as long as it is on a unit.
 * Apply only registers the buff with the target's BuffManager under BuffNameKey. Add applies the
 * change and hooks Remove to the buff's end; Remove subtracts the same amount and unregisters the
 * buff. Each change snapshots the old stats, raises OnStatsChange with the old and new values, and
 * copies the new speed into TurnTakingComponent.
 */
using Characters.Stats;
using Library.Localization;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents.BuffsAndDebuffs
{
    public class StatBuff : Buff
    {
        /// <summary>
        /// Treated as bit flags, so attack | defense raises both stats by Amount.
        /// </summary>
        private Stat stats;
        /// <summary>
        /// Truncated to an int for each stat, so 2.9 adds 2. A negative value lowers the stats
        /// instead.
        /// </summary>
        private float amount;

        [System.NonSerialized]
        public GameObject Source;
        [System.NonSerialized]
        public Synthesis.Item SourceItem;

        public Stat Stats { get => stats; set => stats = value; }
        public float Amount { get => amount; set => amount = value; }
        public override string BuffDescription { get => string.Format(GlobalLocalize.Localize(BuffDescriptionKey), Amount); }

        public override void Apply(GameObject source, GameObject target)
        {
            target.GetComponent<BuffManager>().Add(BuffNameKey, this);
        }
        public override void Add(GameObject target)
        {
            StatsComponent statsComponent = target.GetComponent<StatsComponent>();
            AddStats(statsComponent);

            OnBuffEnd += Remove;
            base.Add(target);
        }
        public override void Remove(GameObject target)
        {
            StatsComponent statsComponent = target.GetComponent<StatsComponent>();
            RemoveStats(statsComponent);

            OnBuffEnd -= Remove;
            target.GetComponent<BuffManager>().Remove(BuffNameKey);
        }
        void AddStats(StatsComponent statsComponent)
        {
            // The copy is made before any change so that listeners receive the values from before
            // the change; UnitStats itself is edited in place.
            Stats old = Object.Instantiate(statsComponent.UnitStats);
            if ((this.stats & Stat.attack) != 0)
            {
                statsComponent.UnitStats.Attack += (int)Amount;
            }
            if((this.stats & Stat.defense) != 0)
            {
                statsComponent.UnitStats.Defense += (int)Amount;
            }
            if ((this.stats & Stat.speed) != 0)
            {
                statsComponent.UnitStats.Speed += (int)Amount;
            }
            if ((this.stats & Stat.health) != 0)
            {
                statsComponent.UnitStats.Health += (int)Amount;
            }
            if ((this.stats & Stat.mana) != 0)
            {
                statsComponent.UnitStats.Mana += (int)Amount;
            }
            StatsChanged(statsComponent, old);
        }
        /// <summary>
        /// The subtraction must use the same Stats and Amount as the addition, or the unit's stats
        /// drift. This is why Merge removes the bonus before changing Amount.
        /// </summary>
        void RemoveStats(StatsComponent statsComponent)
        {
            Stats old = Object.Instantiate(statsComponent.UnitStats);
            if ((this.stats & Stat.attack) != 0)
            {
                statsComponent.UnitStats.Attack -= (int)Amount;
            }
            if ((this.stats & Stat.defense) != 0)
            {
                statsComponent.UnitStats.Defense -= (int)Amount;
            }
            if ((this.stats & Stat.speed) != 0)
            {
                statsComponent.UnitStats.Speed -= (int)Amount;
            }
            if ((this.stats & Stat.health) != 0)
            {
                statsComponent.UnitStats.Health -= (int)Amount;
            }
            if ((this.stats & Stat.mana) != 0)
            {
                statsComponent.UnitStats.Mana -= (int)Amount;
            }
            StatsChanged(statsComponent, old);
        }
        void StatsChanged(StatsComponent statsComponent, Stats old)
        {
            statsComponent.OnStatsChange.Invoke(old, statsComponent.UnitStats);
            // TurnTakingComponent keeps its own Speed value, so it must be updated here for speed
            // changes to reach turn order.
            statsComponent.GetComponent<TurnTakingComponent>().Speed = statsComponent.UnitStats.Speed;
        }
        public override void Merge(Buff newBuff, GameObject target)
        {
            base.Merge(newBuff, target);
            if ((BuffMergeType & MergeType.Ignore) != 0)
            {
                return;
            }

            var newStatBuff = newBuff as StatBuff;

            StatsComponent statsComponent = target.GetComponent<StatsComponent>();
            // The old bonus is removed, Amount is recomputed, and the new bonus is applied. For
            // example, Amount 5 stacked with 3: remove 5, Amount becomes 8, add 8, a net +8.
            // Without this removal the stats would hold +13 while a later Remove subtracts only 8.
            RemoveStats(statsComponent);

            if ((BuffMergeType & MergeType.Stack) != 0)
            {
                Amount += newStatBuff.Amount;
            }
            if ((BuffMergeType & MergeType.TakeHighest) != 0)
            {
                Amount = Mathf.Max(Amount, newStatBuff.Amount);
            }
            if ((BuffMergeType & MergeType.TakeLowest) != 0)
            {
                Amount = Mathf.Min(Amount, newStatBuff.Amount);
            }

            AddStats(statsComponent);
        }
    }
}
