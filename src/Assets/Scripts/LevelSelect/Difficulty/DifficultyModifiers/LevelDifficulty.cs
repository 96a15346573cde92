/*
 * Difficulty modifier asset that adds a fixed level offset to each enemy it modifies, after
 * running the base modifier logic.
 */
using Characters;
using LevelSelect.Difficulty;
using UnityEngine;
using Log = Utility.Log;

namespace LevelSelect.Difficulty.DifficultyModifiers
{
    [CreateAssetMenu(menuName = "Difficulty/DifficultyModifier/LevelDifficulty")]
    public class LevelDifficulty : DifficultyModifier
    {
        [UnityEngine.Serialization.FormerlySerializedAs("levelMultiplier")]
        [SerializeField] private float levelModifier;

        public float LevelModifier { get { return levelModifier; } set { levelModifier = value; } }

        public override void ModifyEnemy(Character enemy)
        {
            base.ModifyEnemy(enemy);
            // The sum is truncated toward zero. For example, level 5 with modifier 1.7 gives 6.7
            // and becomes 6, and with -0.5 it gives 4.5 and becomes 4.
            enemy.Level = (int)(enemy.Level + LevelModifier);
        }
    }
}
