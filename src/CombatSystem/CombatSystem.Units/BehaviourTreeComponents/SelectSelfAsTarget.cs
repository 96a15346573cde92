/*
 * Behaviour tree task that writes the agent's own GameObject into the blackboard's primaryTarget
 * variable, which EnemyBehaviourTreeLogic.TakeAction reads when it starts an action.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.BehaviourTreeComponents
{
    public class SelectSelfAsTarget : ActionTask
    {
        protected override void OnExecute()
        {
            GameObject self = agent.gameObject;
            agent.GetComponent<Blackboard>().SetVariableValue("primaryTarget", self);
            EndAction();
        }
    }
}
