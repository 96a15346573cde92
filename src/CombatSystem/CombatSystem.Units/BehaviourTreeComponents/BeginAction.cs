/*
 * Behaviour tree task that passes the action stored on the blackboard to the agent's
 * EnemyBehaviourTreeLogic to run. It finishes at once and does not wait for the action to
 * complete.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace CombatSystem.Units.BehaviourTreeComponents
{
    public class BeginAction : ActionTask
    {
        public BBParameter<UnityEngine.Object> UnitAction;

        protected override void OnExecute()
        {
            Debug.Log(UnitAction.value.name);
            agent.GetComponent<EnemyLogic.EnemyBehaviourTreeLogic>().TakeAction(UnitAction.value as IUnitAction);
            EndAction();
        }
    }
}
