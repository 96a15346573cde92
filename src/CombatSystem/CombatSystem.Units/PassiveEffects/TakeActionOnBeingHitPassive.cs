/*
 * Makes a unit respond to being hit with a configured action. After defences are applied, it sums
 * the health-targeting damage of the attack's hits. If the sum is non-zero, it either queues the
 * response on TurnOrderHandler.TriggerActions or, when instant is set, starts it straight away.
 * The response acts from the passive's source or the unit, aimed at self, the source or the
 * attacker.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CombatSystem.Units.UnitComponents;
using Characters;
using Characters.Spells;
using Characters.Stats;
using NodeCanvas.Framework;
using ActionBars;
using UnityEngine.UI;
using ParadoxNotion.Serialization;
using TMPro;
using UnityEngine.SceneManagement;
using Synthesis;
using CombatSystem.UI;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.PlayerLogic;
using System.Collections.Generic;


namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/TakeActionOnBeingHit")]
    public class TakeActionOnBeingHitPassive : PassiveEffect
    {
        [SerializeField] SimpleUnitAction unitAction;
        GameObject unit;
        
        [SerializeField]
        bool targetIsSource;
        [SerializeField] bool targetIsSelf;
        [SerializeField] bool targetIsAttackingEnemy;
        [SerializeField] bool instant;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            this.unit = Unit;

            ReceiveAttackComponent receiveAttack = Unit.GetComponent<ReceiveAttackComponent>();
            receiveAttack.PostDefenseEvents += OnAttack;
        }
        public override void RemoveFromUnit(GameObject Unit)
        {
            ReceiveAttackComponent receiveAttack = Unit.GetComponent<ReceiveAttackComponent>();
            receiveAttack.PostDefenseEvents -= OnAttack;
        }
        public override void ApplyItemBuff(Item Item){}
        void OnAttack(Attack attack)
        {
            float amount = 0;

            foreach(Attack.AttackHit hit in attack.Hits)
            {
                // Only hits whose resource target includes the Health flag add to the sum.
                if((hit.ResourceTargetType & ResourceTarget.Health) != 0)
                {
                    amount += hit.Damage;
                }
            }
            // An attack whose hits deal no health damage, such as one aimed only at mana, triggers
            // nothing.
            if(amount != 0)
            {
                if(!instant)
                {
                    TurnOrderHandler.TriggerActions.Add((Action OnFinish) => Act(attack,OnFinish));
                }
                else
                {
                    // An instant response has no queue callback to report to, so null is passed,
                    // and the ?. in the completion handler skips it.
                    Act(attack, null);
                }
            }
        }
        void Act(Attack attack, System.Action OnFinish){
            // An unset PassiveSource converts to false, so the unit acts for itself.
            GameObject Source = PassiveSource? PassiveSource : unit;
            GameObject Target = null;
            // Later flags override earlier ones: the attacker beats the source, which beats self.
            // With none set, the target is null.
            if(targetIsSelf){
                Target = unit;
            }
            if(targetIsSource){
                Target = PassiveSource;
            }
            if(targetIsAttackingEnemy){
                Target = attack.Source;
            }

            SimpleUnitAction currentAction = unitAction;
            PlayerTargetting PT = Source.GetComponent<PlayerTargetting>();

            if (currentAction == null)
            {
                Debug.LogError("Wrong Type");
                return;
            }

            // Targets in range are found through the acting object's PlayerTargetting, using the
            // action's targeting restriction.
            List<GameObject> targets = PT.GetTargetsInRange(Target, currentAction.TargettingRestriction);

            currentAction.StartActing(Source, Target, targets, (int _) => OnFinish?.Invoke());

        }
    }
}
