using UnityEngine;

namespace CombatSystem.Encounters
{
    [CreateAssetMenu(menuName = "Combat/Encounters/EncounterObject")]
    public class EncounterObject : ScriptableObject
    {
        /// <summary>
        /// Called when the enemy team is empty
        /// </summary>
        public void OnPlayerWin()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Called when every player unit is dead
        /// </summary>
        public void OnEnemyWin()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Called when the players run from the fight
        /// </summary>
        public void OnFlee()
        {
            throw new System.NotImplementedException();
        }
    }
}
