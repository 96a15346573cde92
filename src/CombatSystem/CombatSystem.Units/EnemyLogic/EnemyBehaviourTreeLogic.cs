/*
 * Runs an enemy's turn through its blackboard. StartTurn sets myTurn to true. TakeAction clears
 * that flag and starts the chosen action, using the source and targets stored on the blackboard,
 * and passes the turn-taking component's EndTurn as the action's completion callback.
 */
using UnityEngine;
using System.Collections.Generic;
using NodeCanvas.Framework;
using CombatSystem.Units.UnitComponents;
using ParadoxNotion;

namespace CombatSystem.Units.EnemyLogic
{
    public class EnemyBehaviourTreeLogic : MonoBehaviour, IUnitTurnLogic
    {
        TurnTakingComponent turnInterface;
        Blackboard blackboard;

        void Awake()
        {
            turnInterface = GetComponent<TurnTakingComponent>();
            blackboard = GetComponent<Blackboard>();
            // Stored once here so behaviour tree tasks can read the acting unit from the
            // blackboard.
            blackboard.SetVariableValue("source", gameObject);
        }

        public void StartTurn()
        {
            GetComponent<Blackboard>().SetVariableValue("myTurn",true);
        }

        public void TakeAction(IUnitAction action)
        {
            // myTurn is already false before the action starts running.
            GetComponent<Blackboard>().SetVariableValue("myTurn",false);
            
            action.StartActing(gameObject,blackboard.GetVariableValue<GameObject>("primaryTarget"),blackboard.GetVariableValue<List<GameObject>>("secondaryTargets"), turnInterface.EndTurn );
        }
    }
}
