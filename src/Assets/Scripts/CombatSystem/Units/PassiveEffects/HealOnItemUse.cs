/*
 * Heals the owning unit whenever it makes attacks, heals or stat buffs that come from an item,
 * scaling the heal by that item's quality. ApplyToUnit stores the unit and subscribes one handler
 * to each of the three factories' post-scaling events. Each handler checks only the first
 * element's SourceItem and then calls OnItemUse. OnItemUse builds a heal with the unit's own heal
 * factory and has the unit receive it. ApplyToUnit must run before any event fires, because
 * OnItemUse reads the stored unit.
 */
using UnityEngine;

using Localization.StringExtensions;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using Passives;
using Synthesis;
using Abilities;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/HealOnItemUse")]
    public class HealOnItemUse : PassiveEffect
    {
        [SerializeField]
        private float healAtMaxQuality;
        [SerializeField] private ResourceTarget resourceTarget = ResourceTarget.Health;
        /// <summary>
        /// This is passed as the last argument of CreateHeal to choose a max-percent heal.
        /// </summary>
        [SerializeField] private bool asMaxPercent;

        /// <summary>
        /// Only ApplyToUnit sets this, so applying the same asset to a second unit points every
        /// handler at that later unit.
        /// </summary>
        private GameObject unit;
        private Item lastItem;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            unit = Unit;
            AttackFactoryComponent attackFactory = Unit.GetComponent<AttackFactoryComponent>();
            attackFactory.PostStatScalingEvents += OnAttack;
            HealFactoryComponent healFactory = Unit.GetComponent<HealFactoryComponent>();
            healFactory.PostStatScalingEvents += OnHeal;
            StatBuffFactoryComponent buffFactory = Unit.GetComponent<StatBuffFactoryComponent>();
            buffFactory.PostStatScalingEvents += OnBuff;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            AttackFactoryComponent attackFactory = Unit.GetComponent<AttackFactoryComponent>();
            attackFactory.PostStatScalingEvents -= OnAttack;
            HealFactoryComponent healFactory = Unit.GetComponent<HealFactoryComponent>();
            healFactory.PostStatScalingEvents -= OnHeal;
            StatBuffFactoryComponent buffFactory = Unit.GetComponent<StatBuffFactoryComponent>();
            buffFactory.PostStatScalingEvents -= OnBuff;
        }

        void OnAttack(System.Collections.Generic.List<Attack> attacks, bool preview)
        {
            if (preview) return;
            // Only the first attack is checked, so a batch of several attacks triggers at most one
            // heal. Previews trigger none.
            if (attacks.Count > 0 && attacks[0].SourceItem != null)
            {
                OnItemUse(attacks[0].SourceItem);
            }
        }

        void OnHeal(System.Collections.Generic.List<Heal> heals)
        {
            // Heal events carry no preview flag, so every heal batch from an item counts.
            if (heals.Count > 0 && heals[0].SourceItem != null)
            {
                OnItemUse(heals[0].SourceItem);
            }
        }

        void OnBuff(System.Collections.Generic.List<StatBuff> buffs)
        {
            if (buffs.Count > 0 && buffs[0].SourceItem != null)
            {
                OnItemUse(buffs[0].SourceItem);
            }
        }

        void OnItemUse(Item item)
        {
            // The float factor comes first, so the division is done in floating point. For
            // example, healAtMaxQuality 20 with Quality at half of MAXQUALITY gives 10.
            float healAmount = healAtMaxQuality * item.Quality / Item.MAXQUALITY;
            // The item argument is null, so if this heal reaches OnHeal it fails the SourceItem
            // check and cannot set off another heal. Only the first heal returned is applied.
            unit.GetComponent<ReceiveHealComponent>().ReceiveHeal(unit.GetComponent<HealFactoryComponent>().CreateHeal(healAmount, resourceTarget, Characters.Stats.Stat.None, 1, 1, null, false, asMaxPercent)[0]);
        }

        public override void ApplyItemBuff(Item Item)
        {
        }
    }
}
