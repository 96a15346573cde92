/*
 * Difficulty modifier asset that raises an enemy's level to at least floor. For example, level 3
 * with floor 5 becomes 5, and level 8 stays 8.
 */
using Characters;
using LevelSelect.Difficulty;
using UnityEngine;
using Log = Utility.Log;

namespace LevelSelect.Difficulty.DifficultyModifiers
{
    [CreateAssetMenu(menuName = "Difficulty/DifficultyModifier/LevelFloorDifficulty")]
    public class LevelFloorDifficulty : DifficultyModifier
    {
        [SerializeField] private int floor;

        public int Floor { get { return floor; } set { floor = value; } }

        public override void ModifyEnemy(Character enemy)
        {
            enemy.Level = Mathf.Max(enemy.Level, floor);
        }
    }
}
