/*
 * A serializable buff that hits its target with a fixed attack each time a trigger event fires.
 * DurationType picks the trigger: the target's attack-end event, its attack-received event, or its
 * turn start. Apply records the source unit and registers the buff with the target's BuffManager
 * under BuffNameKey. Add hooks DealDamage and Remove to the events; Remove unhooks them and
 * removes the BuffManager entry. The damage comes from an attack that an AttackFactoryComponent
 * builds from DamageAmount, the damage type, the stat scaling and the resource target.
 */
using Characters.Stats;
using Library.Localization;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents.BuffsAndDebuffs
{
    [System.Serializable]
    public class DamageOverTime : Buff
    {
        [SerializeField]
        private float damageAmount;
        [SerializeField]
        private Attack.DamageType damageType = Attack.DamageType.DamageOverTime;
        [SerializeField]
        private Stat statScaling;
        [SerializeField]
        private ResourceTarget resourceTarget;
        /// <summary>
        /// Not serialized. It is passed to the attack factory both for the description and for the
        /// real damage.
        /// </summary>
        private Synthesis.Item itemSource;

        private GameObject source;

        /// <summary>
        /// Builds the same attack as DealDamage, but with the last flag set to true instead of
        /// false. It sums that attack's hits and puts the total, cut down to an int, into the
        /// localized text's {0} placeholder. For example, hits of 12.6 and 7.9 sum to 20.5 and show
        /// as 20. It reads source with no fallback, so it relies on Apply having set it.
        /// </summary>
        public override string BuffDescription {
            get {
                var toReturn = GlobalLocalize.Localize(BuffDescriptionKey);

                var attack = source.GetComponent<AttackFactoryComponent>().CreateAttack(damageAmount, damageType, statScaling, 1, 1, resourceTarget, ItemSource, true, true)[0];
                var totalDamage = 0f;
                foreach(var hit in attack.Hits)
                {
                    totalDamage += hit.Damage;
                }
                toReturn = string.Format(toReturn, (int)totalDamage);

                return toReturn;
            }
        }

        public float DamageAmount { get => damageAmount; set => damageAmount = value; }
        public Attack.DamageType DamageType { get => damageType; set => damageType = value; }
        public Stat StatScaling { get => statScaling; set => statScaling = value; }
        public ResourceTarget ResourceTarget { get => resourceTarget; set => resourceTarget = value; }
        public Synthesis.Item ItemSource { get => itemSource; set => itemSource = value; }

        public override void Apply(GameObject source, GameObject target)
        {
            this.source = source;
            target.GetComponent<BuffManager>().Add(BuffNameKey, this);
        }
        public override void Add(GameObject target)
        {
            base.Add(target);
            // Hooking Remove to the buff's end lets the buff unhook its own damage trigger when it
            // expires.
            OnBuffEnd += Remove;
            // The three checks are independent. A DurationType that matches none of them hooks
            // nothing, so such a buff never deals damage.
            if (DurationType == BuffDurationType.Attack)
            {
                AttackFactoryComponent attackFactory = target.GetComponent<AttackFactoryComponent>();
                attackFactory.OnAttackEndEvents += DealDamage;
            }
            if (DurationType == BuffDurationType.AttackReceive)
            {
                ReceiveAttackComponent receiveAttack = target.GetComponent<ReceiveAttackComponent>();
                receiveAttack.OnAttackReceivedEvents += DealDamage;
            }
            if (DurationType == BuffDurationType.Turn)
            {
                TurnTakingComponent turnTakingComponent = target.GetComponent<TurnTakingComponent>();
                turnTakingComponent.OnTurnStart += DealDamage;
            }
        }
        void DealDamage(GameObject target)
        {
            // Falls back to the target as the attacker when no source was recorded, so the unit is
            // hit with an attack built by its own factory. Only the first attack in the returned
            // list is used.
            List<Attack> attackToDeal = (source != null ? source : target).GetComponent<AttackFactoryComponent>().CreateAttack(damageAmount, damageType, statScaling, 1, 1, resourceTarget, ItemSource, true, false);
            target.GetComponent<ReceiveAttackComponent>().ReceiveAttack(attackToDeal[0]);
        }
        public override void Remove(GameObject target)
        {
            // Mirrors Add: DurationType must be the same as when the buff was added, or the
            // handler hooked in Add is not the one unhooked here.
            OnBuffEnd -= Remove;
            target.GetComponent<BuffManager>().Remove(BuffNameKey);
            if (DurationType == BuffDurationType.Attack)
            {
                AttackFactoryComponent attackFactory = target.GetComponent<AttackFactoryComponent>();
                attackFactory.OnAttackEndEvents -= DealDamage;
            }
            if (DurationType == BuffDurationType.AttackReceive)
            {
                ReceiveAttackComponent receiveAttack = target.GetComponent<ReceiveAttackComponent>();
                receiveAttack.OnAttackReceivedEvents -= DealDamage;
            }
            if (DurationType == BuffDurationType.Turn)
            {
                TurnTakingComponent turnTakingComponent = target.GetComponent<TurnTakingComponent>();
                turnTakingComponent.OnTurnStart -= DealDamage;
            }
        }
        /// <summary>
        /// Each merge flag is checked on its own, in order. For example, with DamageAmount 10 and a
        /// new buff of 4: Stack gives 14, TakeHighest keeps 10, and TakeLowest gives 4. When Stack
        /// and TakeHighest are both set, 14 is kept, since max(14, 4) is 14.
        /// </summary>
        public override void Merge(Buff newBuff, GameObject target)
        {
            base.Merge(newBuff, target);

            DamageOverTime newDot = newBuff as DamageOverTime;

            if((BuffMergeType & MergeType.Stack) != 0)
            {
                DamageAmount += newDot.DamageAmount;
            }
            if ((BuffMergeType & MergeType.TakeHighest) != 0)
            {
                DamageAmount = Mathf.Max(DamageAmount, newDot.DamageAmount);
            }
            if ((BuffMergeType & MergeType.TakeLowest) != 0)
            {
                DamageAmount = Mathf.Min(DamageAmount, newDot.DamageAmount);
            }
        }
    }
}
