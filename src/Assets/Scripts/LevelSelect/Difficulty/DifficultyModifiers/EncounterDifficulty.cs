/*
 * Difficulty modifier asset that stores an encounter ID. Its enemy hook does nothing and does not
 * call the base implementation.
 */
using Characters;
using LevelSelect.Difficulty;
using UnityEngine;
using Log = Utility.Log;

namespace LevelSelect.Difficulty.DifficultyModifiers
{
    [CreateAssetMenu(menuName = "Difficulty/DifficultyModifier/EncounterDifficulty")]
    public class EncounterDifficulty : DifficultyModifier
    {
        [SerializeField] private string encounterID;

        public string EncounterID { get { return encounterID; } set { encounterID = value; } }

        public override void ModifyEnemy(Character enemy)
        {
 
        }
    }
}
