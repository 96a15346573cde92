/*
 * Behaviour tree task that picks targets from the living units of the agent's enemy team. It
 * writes them to the blackboard's primaryTarget and secondaryTargets variables, which
 * EnemyBehaviourTreeLogic.TakeAction passes to the action.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.BehaviourTreeComponents
{
    public class SelectTargets : ActionTask
    {
        public BBParameter<bool> PrimaryAtRandom;
        public BBParameter<bool> AllOthersAsSecondary;

        protected override void OnExecute()
        {
            TeamComponent TC = agent.GetComponent<TeamComponent>();
            List<GameObject> targets = new List<GameObject>();
            targets.AddRange(TC.EnemyTeam.UnitInstances);
            // Null entries and dead units are dropped. Removing at i shifts the next item into
            // slot i, so i is stepped back to avoid skipping that item.
            for(int i = 0; i <  targets.Count; i++)
            {
                if(targets[i] == null || targets[i].GetComponent<HealthComponent>().Dead)
                {
                    targets.RemoveAt(i);
                    i--;
                }
            }

            GameObject primaryTarget = null;

            if(PrimaryAtRandom.value)
            {
                primaryTarget = targets[Random.Range(0,targets.Count)];
                agent.GetComponent<Blackboard>().SetVariableValue("primaryTarget", primaryTarget);
            }
            // When PrimaryAtRandom is off, the primary stays null, so Remove finds nothing and
            // every living enemy becomes a secondary target.
            if(AllOthersAsSecondary.value)
            {
                targets.Remove(primaryTarget);
                agent.GetComponent<Blackboard>().SetVariableValue("secondaryTargets", targets);
            }

            EndAction();
        }
    }
}
