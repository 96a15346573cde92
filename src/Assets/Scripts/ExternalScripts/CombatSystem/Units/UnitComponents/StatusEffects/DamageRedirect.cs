/*
 * A buff that, while on a unit, moves a fraction of each incoming attack's damage off that unit
 * and onto the unit that applied it. Apply records the source before calling base Apply. Add
 * subscribes Redirect to the target's redirect event and hooks Remove to the buff's end. Remove
 * undoes both subscriptions and drops the buff from the BuffManager.
 */
using Library.Localization;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents.BuffsAndDebuffs
{
    public class DamageRedirect : Buff
    {
        /// <summary>
        /// Used as a fraction, not a percent: hit damage is multiplied by it directly, so 0.25
        /// moves a quarter. A value above 1 would make hit damage negative.
        /// </summary>
        [SerializeField]
        private float damageReductionPercent;
        [SerializeField]
        private BuffDurationType durationType;

        private GameObject source;

        public override string BuffDescription {
            get {
                Debug.Log(BuffDescriptionKey);
                return string.Format(GlobalLocalize.Localize(BuffDescriptionKey), damageReductionPercent);
            }
        }

        public float DamageReductionPercent { get => damageReductionPercent; set => damageReductionPercent = value; }

        public override void Apply(GameObject source, GameObject target)
        {
            this.source = source;
            base.Apply(source, target);
        }
        public override void Add(GameObject target)
        {
            ReceiveAttackComponent receiveAttack = target.GetComponent<ReceiveAttackComponent>();
            receiveAttack.RedirectEvents += Redirect;
            OnBuffEnd += Remove;
            base.Add(target);
        }
        /// <summary>
        /// For example, with a fraction of 0.25 and hits of 40 and 20, the amounts moved are 10 and
        /// 5, the hits become 30 and 15, and the source loses 15 health. The total is truncated to
        /// an int once, so 7.5 costs the source 7.
        /// </summary>
        void Redirect(Attack attack)
        {
            var totalRedirected = 0f;
            foreach(var hit in attack.Hits)
            {
                var redirectedAmount = hit.Damage * damageReductionPercent;
                totalRedirected += redirectedAmount;
                hit.Damage = hit.Damage - redirectedAmount;
            }

            source.GetComponent<HealthComponent>().CurrentHealth -= (int)totalRedirected;
        }
        public override void Remove(GameObject target)
        {
            OnBuffEnd -= Remove;
            target.GetComponent<BuffManager>().Remove(BuffNameKey);

            ReceiveAttackComponent receiveAttack = target.GetComponent<ReceiveAttackComponent>();
            receiveAttack.RedirectEvents -= Redirect;
        }
        public override void Merge(Buff newBuff, GameObject target)
        {
            base.Merge(newBuff, target);
            // Ignore returns right after the base merge, leaving the current fraction unchanged.
            if((BuffMergeType & MergeType.Ignore) != 0)
            {
                return;
            }

            DamageRedirect newRedirect = newBuff as DamageRedirect;

            if ((BuffMergeType & MergeType.Stack) != 0)
            {
                damageReductionPercent += newRedirect.damageReductionPercent;
            }
            if ((BuffMergeType & MergeType.TakeHighest) != 0)
            {
                damageReductionPercent = Mathf.Max(damageReductionPercent, newRedirect.damageReductionPercent);
            }
            if ((BuffMergeType & MergeType.TakeLowest) != 0)
            {
                damageReductionPercent = Mathf.Min(damageReductionPercent, newRedirect.damageReductionPercent);
            }
        }
    }
}
