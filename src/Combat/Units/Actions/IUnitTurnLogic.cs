/*
 * A single-method contract whose StartTurn begins a unit's turn.
 */
namespace CombatSystem.Units
{
    public interface IUnitTurnLogic
    {
        void StartTurn();
    }
}
