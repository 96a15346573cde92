/*
 * A character asset turns its level, base stats, per-level growth and equipped items into a
 * runtime Stats instance, then sets up a spawned combat unit from it. SetCurrentStats must run
 * before ApplyToUnit, because ApplyToUnit hands CurrentStats to the unit's components and
 * currentStats stays null until it is first built. The same Stats object goes to the stats, health
 * and mana components, so they share it. Skills are filtered by their unlock key through
 * UnlockManager, and passives from the character and from equipment traits are copied for each
 * unit before they are applied.
 */
using System.Collections.Generic;
using System.Linq;
using CombatSystem.Units.PassiveEffects;
using CombatSystem.Units.PlayerLogic;
using CombatSystem.Units.UnitComponents;
using Inventory;
using Synthesis;
using Synthesis.Traits;
using Synthesis.Traits.EquipmentTraits;
using Unlocks;
using UnityEngine;

namespace Characters
{
    [CreateAssetMenu(menuName = "Characters/Character")]
    public class Character : ScriptableObject
    {
        /// <summary>
        /// A skill entry; with the key "default", which UnlockManager holds from the start, the
        /// skill passes IsUnlocked.
        /// </summary>
        [System.Serializable]
        public class Skill
        {
            [SerializeField]
            private Object targetUnitAction;

            [SerializeField]
            private string unlockKey = "default";

            public Object TargetUnitAction { get => targetUnitAction; }

            public bool IsUnlocked()
            {
                return UnlockManager.Unlocked(unlockKey);
            }
        }

        [SerializeField]
        private string characterNameKey;

        [SerializeField]
        private Sprite combatFaceIcon;

        [SerializeField]
        private GameObject combatPrefab;

        [SerializeField]
        private GameObject modelPrefab;

        [SerializeField]
        private int level = 1;

        [SerializeField]
        private CombatSystem.Stats baseStats;

        [SerializeField]
        private CombatSystem.Stats statsPerLevel;

        /// <summary>
        /// The action of the Attack button, for player units
        /// </summary>
        [SerializeField]
        private Object basicAttack;

        [SerializeField]
        private List<Skill> skills = new List<Skill>();

        [SerializeField]
        private List<PassiveEffect> passives = new List<PassiveEffect>();

        [SerializeField]
        private List<EquipmentSlot> equipmentSlots = new List<EquipmentSlot>();

        /// <summary>
        /// Not serialized; SetCurrentStats builds it at runtime and reuses it on later calls.
        /// </summary>
        private CombatSystem.Stats currentStats;

        public string CharacterNameKey { get => characterNameKey; }
        public Sprite CombatFaceIcon { get => combatFaceIcon; }
        public GameObject CombatPrefab { get => combatPrefab; }
        public GameObject ModelPrefab { get => modelPrefab; }
        public int Level { get => level; set => level = value; }
        public List<Skill> Skills { get => skills; }
        public List<PassiveEffect> Passives { get => passives; }
        public List<EquipmentSlot> EquipmentSlots { get => equipmentSlots; }
        public CombatSystem.Stats CurrentStats { get => currentStats; }

        /// <summary>
        /// Rebuilds CurrentStats from level and equipment, keeping the health and mana missing
        /// </summary>
        public void SetCurrentStats()
        {
            if (currentStats == null)
            {
                currentStats = CreateInstance<CombatSystem.Stats>();
            }
            // Example: base attack 10 with 2 per level at level 4 gives 10 + 2 × 3 = 16 before
            // equipment; level 1 gives the base stats alone.
            int levelsGained = Level - 1;
            currentStats.Attack = baseStats.Attack + statsPerLevel.Attack * levelsGained;
            currentStats.Defense = baseStats.Defense + statsPerLevel.Defense * levelsGained;
            currentStats.Speed = baseStats.Speed + statsPerLevel.Speed * levelsGained;
            currentStats.Health = baseStats.Health + statsPerLevel.Health * levelsGained;
            currentStats.Mana = baseStats.Mana + statsPerLevel.Mana * levelsGained;
            // Equipment bonuses are added after the level values, each already scaled by the
            // item's quality; empty slots are skipped.
            foreach (EquipmentSlot slot in equipmentSlots)
            {
                Equipment equipment = slot.Equipment;
                if (equipment != null)
                {
                    currentStats.Attack += equipment.FullBonusAttack;
                    currentStats.Defense += equipment.FullBonusDefense;
                    currentStats.Speed += equipment.FullBonusSpeed;
                    currentStats.Health += equipment.FullBonusHealth;
                    currentStats.Mana += equipment.FullBonusMana;
                }
            }
        }

        /// <summary>
        /// Wires the character into its spawned combat unit: character, stats, basic attack, unlocked skills, and its own and its equipment's passives
        /// </summary>
        public void ApplyToUnit(GameObject unit)
        {
            // These four components are fetched without a null check, so the unit prefab must
            // carry them, while the basic attack and skill menu below are optional.
            unit.GetComponent<CharacterComponent>().SetCharacter(this);
            unit.GetComponent<StatsComponent>().SetStats(CurrentStats);
            unit.GetComponent<HealthComponent>().OnGoingStats = CurrentStats;
            unit.GetComponent<ManaComponent>().OnGoingStats = CurrentStats;

            BasicAttackComponent basicAttackComponent = unit.GetComponent<BasicAttackComponent>();
            if (basicAttackComponent != null)
            {
                basicAttackComponent.Initialize(basicAttack);
            }

            CreateSkillMenuAction skillMenu = unit.GetComponent<CreateSkillMenuAction>();
            if (skillMenu != null)
            {
                // The unlock check runs now, so a skill unlocked after this call is not added to
                // this unit's menu.
                skillMenu.Actions = skills.Where(skill => skill.IsUnlocked()).Select(skill => skill.TargetUnitAction).ToList();
            }

            foreach (PassiveEffect passive in passives)
            {
                if (passive != null)
                {
                    // Copied for each unit, so SetPassiveSource and ApplyToUnit act on the copy
                    // rather than on the character's asset.
                    PassiveEffect unitPassive = Instantiate(passive);
                    unitPassive.SetPassiveSource(unit);
                    unitPassive.ApplyToUnit(unit);
                }
            }

            foreach (EquipmentSlot slot in equipmentSlots)
            {
                Equipment equipment = slot.Equipment;
                if (equipment != null)
                {
                    foreach (Trait trait in equipment.AllTraits)
                    {
                        // Only PassiveGrantingTrait traits with a passive set add anything here;
                        // the item's other traits are ignored.
                        PassiveGrantingTrait passiveTrait = trait as PassiveGrantingTrait;
                        if (passiveTrait != null && passiveTrait.Passive != null)
                        {
                            PassiveEffect itemPassive = Instantiate(passiveTrait.Passive);
                            itemPassive.SetPassiveSource(unit);
                            // The passive is given the item through ApplyItemBuff before it is
                            // applied with the equipment overload of ApplyToUnit.
                            itemPassive.ApplyItemBuff(equipment);
                            itemPassive.ApplyToUnit(unit, equipment);
                        }
                    }
                }
            }
        }
    }
}
