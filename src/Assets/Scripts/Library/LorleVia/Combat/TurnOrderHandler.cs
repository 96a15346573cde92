/*
 * Runs a turn-based combat loop between Players and Enemies, which must be assigned before
 * InitCombat. InitCombat spawns both teams into AllUnits, and StartCombat fills the HUD and
 * turn-order UI, then begins the first round. Each round checks for a result, re-sorts AllUnits,
 * rebases turn indices and lets the front unit take its turn, with OnRoundFinish as the callback.
 * OnRoundFinish drains queued TriggerActions one at a time before the next round. Flee sets over,
 * so a callback still pending stops the loop.
 */
using UnityEngine;
using System.Collections.Generic;
using Library;
using CombatSystem.UI;
using System;
using CombatSystem.Units;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Encounters;

namespace CombatSystem
{
    public class TurnOrderHandler : MonoBehaviour
    {
        [SerializeField]
        private List<Transform> playerSpawnPositions;

        [SerializeField]
        private List<Transform> enemySpawnPositions;

        private EncounterObject encounterObject;
        private bool over;

        private List<GameObject> allUnits = new List<GameObject>();
        private Team players;
        public Team Players
        {
            get { return players; }
            set { players = value; }
        }
        private Team enemies;
        public Team Enemies
        {
            get { return enemies; }
            set { enemies = value; }
        }

        private List<GameObject> nonUnitTurnTakers = new List<GameObject>();
        public List<GameObject> AllUnits
        {
            get { return allUnits; }
            set { allUnits = value; }
        }

        /// <summary>
        /// This static queue is shared by every handler and replaced with an empty list by
        /// InitCombat. Each entry receives a continuation, and it must call that continuation for
        /// the loop to resume.
        /// </summary>
        private static List<Action<Action>> triggerActions;
        public static List<Action<Action>> TriggerActions
        {
            get { return triggerActions; }
            set { triggerActions = value; }
        }

        public void InitCombat(EncounterObject encounterObject)
        {
            TriggerActions = new List<Action<Action>>();
            this.encounterObject = encounterObject;
            AllUnits.AddRange(Players.Initialize(playerSpawnPositions, Enemies));
            AllUnits.AddRange(Enemies.Initialize(enemySpawnPositions, Players));

            // Stepping i back after RemoveAt rechecks the element that shifted into slot i, so
            // consecutive nulls are all removed.
            for(int i = 0; i < AllUnits.Count; ++i)
            {
                if(AllUnits[i] == null)
                {
                    AllUnits.RemoveAt(i);
                    --i;
                }
            }
        }
        /// <summary>
        /// Added turn takers join the same sort as units, so each needs a TurnTakingComponent,
        /// which GetNextUnit reads from every non-null entry.
        /// </summary>
        public void AddNonUnitTurnTaker(GameObject turnTaker)
        {
            nonUnitTurnTakers.Add(turnTaker);
            AllUnits.Add(turnTaker);
            TurnOrderUI.Instance.SetUI(AllUnits);
        }
        public void RemoveNonUnitTurnTaker(GameObject turnTaker)
        {
            nonUnitTurnTakers.Remove(turnTaker);
            AllUnits.Remove(turnTaker);
            TurnOrderUI.Instance.SetUI(AllUnits);
        }
        public void StartCombat()
        {
            CombatCanvasHUD.Instance.SetUI(Players);
            TurnOrderUI.Instance.SetUI(AllUnits);
            OnRoundUpdate();
        }
        void OnRoundUpdate()
        {
            if (CheckIfDone())
                return;

            // The next round starts only when the unit calls OnRoundFinish. If no unit is
            // returned, nothing schedules another round.
            TurnTakingComponent unit = GetNextUnit() as TurnTakingComponent;
            if (unit != null)
                unit.TakeTurn(OnRoundFinish);

            TurnOrderUI.Instance.UpdateUI();
        }
        void OnRoundFinish()
        {
            if (over)
                return;
            TurnOrderUI.Instance.UpdateUI();
            // Queued triggers run before the next round, each calling back here. With triggers A
            // and B queued, A runs and calls back, then B runs and calls back, and only then does
            // OnRoundUpdate run.
            if (TriggerActions.Count == 0)
            {
                OnRoundUpdate();
            }
            else
            {
                var nextTriggerAction = TriggerActions[0];
                // The trigger is dequeued before it is invoked, so a synchronous callback
                // continues with the next entry, not this one.
                TriggerActions.Remove(nextTriggerAction);
                nextTriggerAction(OnRoundFinish);
            }
        }
        bool CheckIfDone()
        {
            // A player win needs Enemies.UnitInstances to be empty.
            if(Enemies.UnitInstances.Count == 0)
            {
                encounterObject?.OnPlayerWin();
                GameObject.Destroy(this.gameObject);
                return true;
            }
            // A player loss compares counts, so DeadUnitInstances must hold only entries from
            // UnitInstances, each listed once.
            if(Players.UnitInstances.Count == Players.DeadUnitInstances.Count)
            {
                encounterObject?.OnEnemyWin();
                GameObject.Destroy(this.gameObject);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Call OnFlee of the encounter and then Destroy handler
        /// </summary>
        public void Flee()
        {
            // The flag is set first, so a turn that still calls OnRoundFinish returns without
            // starting a round.
            over = true;
            encounterObject?.OnFlee();
            GameObject.Destroy(this.gameObject);
        }

        /// <summary>
        /// An insertion sort puts each unit before the first sorted unit it IsBefore, and appends
        /// it otherwise. The rebuild also drops null entries, and at least one non-null entry must
        /// remain for the final index.
        /// </summary>
        UnityEngine.Object GetNextUnit()
        {
            List<GameObject> sortedUnits = new List<GameObject>();
            for (int i = 0; i < AllUnits.Count; i++)
            {
                var unit = AllUnits[i];
                if(unit == null)
                {
                    continue;
                }

                bool addedUnit = false;
                for (int j = 0; j < sortedUnits.Count; j++)
                {
                    addedUnit = unit.GetComponent<TurnTakingComponent>().IsBefore(sortedUnits[j].GetComponent<TurnTakingComponent>());
                    if (addedUnit)
                    {
                        sortedUnits.Insert(j, unit);
                        break;
                    }
                }
                if (!addedUnit)
                {
                    sortedUnits.Add(unit);
                }
            }

            // Any reference to the previous list object is not updated by this reassignment.
            AllUnits = sortedUnits;

            if (AllUnits.Count != 0)
            {
                // Subtracting the front unit's index puts it at zero. For example, indices 5, 7
                // and 9 become 0, 2 and 4.
                int firstTurnIndex = AllUnits[0].GetComponent<TurnTakingComponent>().CurrentTurnIndex;
                foreach (var unit in AllUnits)
                {
                    unit.GetComponent<TurnTakingComponent>().CurrentTurnIndex -= firstTurnIndex;
                }
            }
            return AllUnits[0].GetComponent<TurnTakingComponent>();
        }
    }
}
