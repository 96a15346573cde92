/*
 * An asset holding one set of difficulty values. It has an additive loot quality bonus, a loot
 * quantity multiplier, and a ModifyEnemy hook that does nothing here and can be overridden by
 * subclasses.
 */
using Characters;
using UnityEngine;

namespace LevelSelect.Difficulty
{
    public class DifficultyModifier : ScriptableObject
    {
        [SerializeField] private string nameId;
        /// <summary>
        /// Defaults to 0, which adds nothing to DifficultyHandler's sum.
        /// </summary>
        [SerializeField] private float lootQualityModfier;
        /// <summary>
        /// Defaults to 1, which leaves DifficultyHandler's product unchanged.
        /// </summary>
        [SerializeField] private float lootQuantityMultiplier = 1;

        public string NameId { get => nameId; set => nameId = value; }
        public float LootQualityModifier { get => lootQualityModfier; set => lootQualityModfier = value; }
        public float LootQuantityMultiplier { get => lootQuantityMultiplier; set => lootQuantityMultiplier = value; }

        public virtual void ModifyEnemy(Character enemy) {}
    }
}
