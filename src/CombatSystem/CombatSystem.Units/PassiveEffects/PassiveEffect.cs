/*
 * Base asset for passive effects. It holds the name key, description key and icon used to show the
 * passive, plus the GameObject the passive came from. It also declares the abstract hooks
 * subclasses use to attach to a unit, detach from it and modify an item.
 */
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Characters;
using Characters.Spells;
using Characters.Stats;
using NodeCanvas.Framework;
using ActionBars;
using UnityEngine.UI;
using ParadoxNotion.Serialization;
using TMPro;
using UnityEngine.SceneManagement;
using Synthesis;
using CombatSystem.UI;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.PlayerLogic;


namespace CombatSystem.Units.PassiveEffects
{
    public abstract class PassiveEffect : ScriptableObject
    {
        [SerializeField] private string nameKey;
        [SerializeField] private string descriptionKey;
        [SerializeField] private Sprite icon;
        GameObject passiveSource;
        /// <summary>
        /// Subclasses that act fall back to the unit they were applied to when this is unset.
        /// </summary>
        public GameObject PassiveSource { get => passiveSource; protected set => passiveSource = value; }

        /// <summary>
        /// Virtual so composite passives can pass the source on to their children.
        /// </summary>
        public virtual void SetPassiveSource(GameObject source)
        {
            passiveSource = source;
        }
        public string NameKey { get => nameKey; set => nameKey = value; }
        public string DescriptionKey { get => descriptionKey; set => descriptionKey = value; }
        public Sprite Icon { get => icon; set => icon = value; }
        /// <summary>
        /// Subclasses subscribe to the unit's components here, and RemoveFromUnit undoes that, so
        /// the two calls are made as a pair on the same unit.
        /// </summary>
        public abstract void ApplyToUnit(GameObject Unit, Item item = null);
        public abstract void RemoveFromUnit(GameObject Unit);
        public abstract void ApplyItemBuff(Item item);
    }
}
