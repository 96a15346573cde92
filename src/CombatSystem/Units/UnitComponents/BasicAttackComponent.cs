/*
 * Gives a unit its own copy of a basic attack action and hands that copy to the player turn menu.
 */
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class BasicAttackComponent : MonoBehaviour
    {
        private UnityEngine.Object attackAction;

        public UnityEngine.Object AttackAction
        {
            get
            {
                return attackAction;
            }

            set
            {
                attackAction = value;
            }
        }

        public void Initialize(UnityEngine.Object basicAttackAction)
        {
            // Instantiate makes a copy, so any state the action stores while acting stays on this
            // unit's copy rather than on the object passed in.
            AttackAction = Instantiate(basicAttackAction);
            GetComponent<PlayerLogic.CreateMenuOnPlayerTurn>().AttackAction = AttackAction;
        }
    }
}
