/*
 * Orders units and cards by a turn index: ending a turn adds a delay to the index, and lower
 * indexes act first. TakeTurn saves the scheduler's callback, raises OnTurnStart, and starts every
 * IUnitTurnLogic in the children, or ends at once if the unit is dead. EndTurn advances the index,
 * calls that callback, then raises OnTurnEnd.
 */
using CombatSystem.Units.UnitComponents;
using System;
using UnityEngine;

namespace CombatSystem.Units
{
    public class TurnTakingComponent : MonoBehaviour
    {
        private Action callback;
        private Action<GameObject> onTurnStart;
        private Action<GameObject> onTurnEnd;
        private int defaultTurnDelay;
        private int speed;
        private int currentTurnIndex;

        public Action<GameObject> OnTurnStart
        {
            get
            {
                return onTurnStart;
            }

            set
            {
                onTurnStart = value;
            }
        }

        public Action<GameObject> OnTurnEnd
        {
            get
            {
                return onTurnEnd;
            }

            set
            {
                onTurnEnd = value;
            }
        }

        public int DefaultTurnDelay
        {
            get
            {
                return defaultTurnDelay;
            }
        }

        public int Speed
        {
            set
            {
                // Each 500 points of speed halves the delay: speed -1 gives 10485760, 499 gives
                // 5242880 and 999 gives 2621440, truncated to int.
                defaultTurnDelay = (int)(10485760 / Mathf.Pow(2, (value + 1) / 500f));
                speed = value;
            }
        }

        public int CurrentTurnIndex
        {
            get
            {
                return currentTurnIndex;
            }

            set
            {
                currentTurnIndex = value;
            }
        }

        public void InitializeTurnOrderForDynamicEntity()
        {
            InitializeTurnOrderForDynamicEntity(defaultTurnDelay);
        }

        public void InitializeTurnOrderForDynamicEntity(int delay)
        {
            CurrentTurnIndex += delay;
        }

        public void TakeTurn(Action TurnOverCallback)
        {
            Debug.Log(name + " start turn");

            callback = TurnOverCallback;

            OnTurnStart?.Invoke(gameObject);

            // A dead unit still raises OnTurnStart, but it skips its turn logic and is pushed back
            // by its default delay.
            if (GetComponent<HealthComponent>().Dead)
            {
                EndTurn(DefaultTurnDelay);
                return;
            }

            foreach (IUnitTurnLogic turnLogic in GetComponentsInChildren<IUnitTurnLogic>())
            {
                turnLogic.StartTurn();
            }
        }

        public void EndTurn()
        {
            EndTurn(DefaultTurnDelay);
        }

        public void EndTurn(int delay)
        {
            CurrentTurnIndex += delay;
            Debug.Log(name + " end turn");

            // callback is set only in TakeTurn, so EndTurn must follow a TakeTurn.
            callback();

            OnTurnEnd?.Invoke(gameObject);
        }

        public bool IsBefore(TurnTakingComponent other)
        {
            // The lower index goes first. On a tied index the higher speed wins, and with equal
            // index and speed neither unit is before the other.
            if (CurrentTurnIndex < other.CurrentTurnIndex)
            {
                return true;
            }
            else if (CurrentTurnIndex == other.CurrentTurnIndex && speed > other.speed)
            {
                return true;
            }
            return false;
        }

        public bool PreviewIsBefore(int delay, TurnTakingComponent other)
        {

            bool isBefore = false;

            // Temporarily shifts this index by the delay for the comparison, then restores it.
            CurrentTurnIndex += delay;
            isBefore = IsBefore(other);
            CurrentTurnIndex -= delay;

            return isBefore;
        }
    }

}
