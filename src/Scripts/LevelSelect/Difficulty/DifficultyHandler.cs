/*
 * Holds static difficulty state and combines three sources: a world modifier chosen by WorldLevel,
 * a star modifier chosen by StarLevel, and a list of additive modifiers. Loot quality adds each
 * modifier's bonus onto a base of 1. Loot quantity multiplies the modifiers together, starting
 * from 1. Enemy changes are applied by each modifier in turn. A level with no matching list entry
 * gives a null modifier, which simply adds nothing.
 */
using System.Collections.Generic;
using Characters;

namespace LevelSelect.Difficulty
{
    public class DifficultyHandler
    {
        private static List<DifficultyModifier> possibleWorldModifiers = new List<DifficultyModifier>();
        public static List<DifficultyModifier> PossibleWorldModifiers { get => possibleWorldModifiers; set => possibleWorldModifiers = value; }

        private static int worldLevel = 0;
        public static int WorldLevel { get => worldLevel;  set => worldLevel = value; }

        /// <summary>
        /// WorldLevel indexes the list from 0. A level at or past Count gives null, so it has no
        /// effect.
        /// </summary>
        private static DifficultyModifier worldModifier => worldLevel < possibleWorldModifiers.Count ? possibleWorldModifiers[worldLevel] : null;
        private static List<DifficultyModifier> possibleStarModifiers = new List<DifficultyModifier>();
        public static List<DifficultyModifier> PossibleStarModifiers { get => possibleStarModifiers; set => possibleStarModifiers = value; }
        
        private static List<DifficultyModifier> additiveModifiers = new List<DifficultyModifier>();
        /// <summary>
        /// An instance property that reads and replaces the same static list the static members
        /// use.
        /// </summary>
        public List<DifficultyModifier> AdditiveModifiers { get => additiveModifiers; set => additiveModifiers = value; }

        /// <summary>
        /// Worked example: a world bonus of 0.2 and a star bonus of 0.1 give 1 + 0.2 + 0.1 = 1.3.
        /// DifficultySelectUI shows this as 30%.
        /// </summary>
        public static float LootQualityModifier
        {
            get
            {
                float ret = 1;
                if(worldModifier != null)
                {
                    ret += worldModifier.LootQualityModifier;
                }
                if(starModifier != null)
                {
                    ret += starModifier.LootQualityModifier;
                }
                foreach(var modifier in additiveModifiers)
                {
                    ret += modifier.LootQualityModifier;
                }
                return ret;
            }
        }

        /// <summary>
        /// Worked example: a world multiplier of 1.5 and a star multiplier of 1.2 give 1.5 × 1.2 =
        /// 1.8. With no modifiers the result stays 1.
        /// </summary>
        public static float LootQuantityMultiplier
        {
            get
            {
                float ret = 1;
                if(worldModifier != null)
                {
                    ret *= worldModifier.LootQuantityMultiplier;
                }
                if(starModifier != null)
                {
                    ret *= starModifier.LootQuantityMultiplier;
                }
                foreach(var modifier in additiveModifiers)
                {
                    ret *=  modifier.LootQuantityMultiplier;
                }
                return ret;
            }
        }

        private static int starLevel = 1;
        public static int StarLevel { get => starLevel; set => starLevel = value; }
        /// <summary>
        /// StarLevel counts from 1, so level 1 maps to index 0 and level 3 to index 2. A level past
        /// the list gives null.
        /// </summary>
        private static DifficultyModifier starModifier => starLevel - 1 < possibleStarModifiers.Count ? possibleStarModifiers[starLevel - 1] : null;

        /// <summary>
        /// Changes are applied in order: world, then star, then each additive modifier. Later
        /// modifiers see the enemy as the earlier ones left it.
        /// </summary>
        public static void ModifyEnemy(Character enemy)
        {
            worldModifier?.ModifyEnemy(enemy);
            starModifier?.ModifyEnemy(enemy);
            foreach(var modifier in additiveModifiers)
            {
                modifier.ModifyEnemy(enemy);
            }
        }
    }
}
