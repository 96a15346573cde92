/*
 * A non-unit turn taker that stays in the turn order for a set number of turns. Each turn it
 * decrements its count and passes its EndTurn to the card event handler, which must call it to
 * finish the turn. When the count hits zero, the card leaves the order and destroys itself.
 */
using CombatSystem.Units.UnitComponents;
using System;
using UnityEngine;

namespace CombatSystem.Units
{
    public class TimeCard : MonoBehaviour, IUnitTurnLogic
    {
        private TurnOrderHandler orderHandler;
        private TurnTakingComponent turnTakingComponent;
        private int count;
        private IUnitAction onTurnAction;
        private Action<Action> onCardEvent;

        public Sprite Icon;

        public void InitTimeCard(int count, int speed, Sprite icon, Action<Action> onCardEvent)
        {

            turnTakingComponent = GetComponent<TurnTakingComponent>();
            orderHandler = GetComponentInParent<TurnOrderHandler>();

            this.count = count;
            turnTakingComponent.Speed = speed;
            this.onCardEvent = onCardEvent;

            Icon = icon;

            orderHandler.AddNonUnitTurnTaker(gameObject);
        }

        public void StartTurn()
        {
            count--;

            onCardEvent(EndTurn);
        }

        public void EndTurn()
        {
            turnTakingComponent.EndTurn();
            // Only an exact zero removes the card, so a positive starting count means removal
            // after that many turns.
            if (count == 0)
            {
                orderHandler.RemoveNonUnitTurnTaker(gameObject);
                Destroy(gameObject);
            }
        }
    }
}
