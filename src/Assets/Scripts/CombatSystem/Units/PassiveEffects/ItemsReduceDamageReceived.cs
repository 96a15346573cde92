/*
 * Cuts the damage the whole team takes for a turn after the owning unit uses an item, meaning an
 * attack, heal or stat buff that carries a source item. The three factory handlers look only at
 * the first element, and then OnItemUse runs. OnItemUse adds a one-turn buff to the owner, records
 * the item, and attaches ModifyAttack to each teammate's post-defense event. When that buff ends,
 * RemoveAll detaches ModifyAttack from the team again. Every teammate's handler reads the shared
 * lastItem when a hit lands, so a newer item use changes the reduction for all of them at once.
 */
using CombatSystem.Contracts;
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using CombatSystem.Units.UnitComponents;
using Synthesis;
using Abilities;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ItemsReduceDamageReceived")]
    public class ItemsReduceDamageReceived : PassiveEffect
    {
        /// <summary>
        /// This is the fraction of damage removed by a max-quality item, so 0.3 means 30% less
        /// damage.
        /// </summary>
        [SerializeField] private float reductionAtMaxQuality;

        private GameObject unit;
        /// <summary>
        /// ModifyAttack reads this on every teammate hit, so OnItemUse sets it before attaching any
        /// handler.
        /// </summary>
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
            // Only the first attack decides, so one batch counts as one use, and previews count as
            // none.
            if (attacks.Count > 0 && attacks[0].SourceItem != null)
            {
                OnItemUse(attacks[0].SourceItem);
            }
        }

        void OnHeal(System.Collections.Generic.List<Heal> heals)
        {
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
            Buff buff = new Buff();
            // Each use adds the buff again under the same key with Refresh merging and a one-turn
            // timer.
            buff.BuffMergeType = Buff.MergeType.Refresh;
            buff.Duration = 1;
            buff.DurationType = Buff.BuffDurationType.Turn;
            // This end callback is the only place the reduction is detached from the team.
            buff.OnBuffEnd += RemoveAll;
            unit.GetComponent<BuffManager>().Add("passive.itemsReduceDamageReceived", buff);
            Team team = unit.GetComponent<TeamComponent>().OurTeam;
            this.lastItem = item;
            foreach (GameObject hero in team.UnitInstances)
            {
                // Empty slots in the team list are skipped.
                if (hero != null)
                {
                    ReceiveAttackComponent receiveAttack = hero.GetComponent<ReceiveAttackComponent>();
                    // Removing before adding keeps exactly one subscription per teammate, so
                    // repeated uses do not stack the reduction. Removing a handler that is not
                    // attached has no effect.
                    receiveAttack.PostDefenseEvents -= ModifyAttack;
                    receiveAttack.PostDefenseEvents += ModifyAttack;
                }
            }
        }

        void RemoveAll(GameObject unit)
        {
            // The team is found from the unit passed by the buff-end event, not from the stored
            // field.
            foreach (GameObject hero in unit.GetComponent<TeamComponent>().OurTeam.UnitInstances)
            {
                if (hero != null)
                {
                    ReceiveAttackComponent receiveAttack = hero.GetComponent<ReceiveAttackComponent>();
                    receiveAttack.PostDefenseEvents -= ModifyAttack;
                }
            }
        }

        void ModifyAttack(Attack attack)
        {
            // The float factor comes first, so the division is done in floating point. For
            // example, 0.4 with Quality at three quarters of MAXQUALITY gives 0.3, so each hit
            // keeps 70%.
            float damageReduction = reductionAtMaxQuality * lastItem.Quality/Item.MAXQUALITY;
            foreach (Attack.AttackHit hit in attack.Hits)
            {
                // Every hit is reduced whatever its damage type. A reduction of 1 zeroes the
                // damage.
                hit.Damage *= 1 - damageReduction;
            }
        }

        public override void ApplyItemBuff(Item Item)
        {
        }
    }
}
