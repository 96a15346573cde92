using Overworld;
using UnityEngine;

namespace CombatSystem.Encounters
{
    [CreateAssetMenu(menuName = "Combat/Encounters/EncounterObject")]
    public class EncounterObject : ScriptableObject
    {
        /// <summary>
        /// The scene the game goes back to when the encounter ends
        /// </summary>
        [SerializeField]
        private string returnScene;

        /// <summary>
        /// Called when the enemy team is empty
        /// </summary>
        public void OnPlayerWin()
        {
            LevelSwitch.GoToLevel(returnScene, 0);
        }

        /// <summary>
        /// Called when every player unit is dead
        /// </summary>
        public void OnEnemyWin()
        {
            LevelSwitch.GoToLevel(returnScene, 0);
        }

        /// <summary>
        /// Called when the players run from the fight
        /// </summary>
        public void OnFlee()
        {
            LevelSwitch.GoToLevel(returnScene, 0);
        }
    }
}
