/*
 * A ScriptableObject holding a unit's five stat totals plus the health and mana missing from them.
 * Character.SetCurrentStats rewrites the five totals on each rebuild but leaves the two missing
 * fields alone, so damage taken and mana spent survive a stat recalculation. Every field has a
 * public setter, and Character gives one instance to several combat components at once.
 */
using UnityEngine;

namespace CombatSystem
{
    [CreateAssetMenu(menuName = "Characters/Stats")]
    public class Stats : ScriptableObject
    {
        [SerializeField] private int attack;
        [SerializeField] private int defense;
        [SerializeField] private int speed;
        [SerializeField] private int health;
        [SerializeField] private int mana;
        [SerializeField] private int currentHealthMissing;
        [SerializeField] private int currentManaMissing;

        public int Attack { get => attack; set => attack = value; }
        public int Defense { get => defense; set => defense = value; }
        public int Speed { get => speed; set => speed = value; }
        public int Health { get => health; set => health = value; }
        public int Mana { get => mana; set => mana = value; }
        /// <summary>
        /// Damage carried over from the last fight
        /// </summary>
        public int CurrentHealthMissing { get => currentHealthMissing; set => currentHealthMissing = value; }
        /// <summary>
        /// Mana spent in the last fight
        /// </summary>
        public int CurrentManaMissing { get => currentManaMissing; set => currentManaMissing = value; }
    }
}
