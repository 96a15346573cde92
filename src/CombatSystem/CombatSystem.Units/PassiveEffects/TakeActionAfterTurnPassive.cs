/*
 * Makes a unit perform a configured action each time its turn starts. The turn-start handler does
 * not act at once; it queues a callback on TurnOrderHandler.TriggerActions. When that callback
 * runs, the action starts from the passive's source, or from the unit when no source is set. It
 * aims at the chosen target and the targets in range of it, and the queue's finish callback is
 * called when the action reports completion.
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
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/TakeActionAfterTurn")]
    public class TakeActionAfterTurnPassive : PassiveEffect
    {
        [SerializeField] SimpleUnitAction unitAction;
        GameObject unit;
        
        [SerializeField]
        bool targetIsSource;
        [SerializeField] bool targetIsSelf;
        [SerializeField] bool targetIsRandomEnemy;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            this.unit = Unit;

            TurnTakingComponent TTC = Unit.GetComponent<TurnTakingComponent>();
            TTC.OnTurnStart += OnTurn;
        }
        public override void RemoveFromUnit(GameObject Unit)
        {
            TurnTakingComponent TTC = Unit.GetComponent<TurnTakingComponent>();
            TTC.OnTurnStart -= OnTurn;
        }
        public override void ApplyItemBuff(Item Item){}
        void OnTurn(GameObject Self)
        {
            // The queued entry takes the finish callback that TurnOrderHandler hands it and passes
            // it to Act.
            TurnOrderHandler.TriggerActions.Add((Action OnFinish) => Act(Self,OnFinish));            
        }
        void Act(GameObject self, System.Action OnFinish){
            // UnityEngine.Object converts to false when unset, so without a source the unit acts
            // for itself.
            GameObject Source = PassiveSource? PassiveSource : unit;
            GameObject Target = null;
            // The target flags are checked in order, so when several are set the last one wins: a
            // random enemy beats the source, which beats self. With none set, the target stays
            // null.
            if(targetIsSelf){
                Target = unit;
            }
            if(targetIsSource){
                Target = PassiveSource;
            }
            if(targetIsRandomEnemy){
                Target = unit.GetComponent<TeamComponent>().EnemyTeam.GetRandomAliveUnit();
            }

            SimpleUnitAction currentAction = unitAction;
            PlayerTargetting PT = Source.GetComponent<PlayerTargetting>();

            if (currentAction == null)
            {
                Debug.LogError("Wrong Type");
                return;
            }

            // Targets come from the acting object's PlayerTargetting, using the action's targeting
            // restriction around the chosen target.
            List<GameObject> targets = PT.GetTargetsInRange(Target, currentAction.TargettingRestriction);

            // The action's int result is discarded; only the finish signal is passed on to the
            // queue.
            currentAction.StartActing(Source, Target, targets, (int _) => OnFinish.Invoke());

        }
    }
}
