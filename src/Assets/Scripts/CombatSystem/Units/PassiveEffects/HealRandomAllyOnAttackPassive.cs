/*
 * Each time the owning unit makes non-preview attacks, heals one random living, injured member of
 * its team. The owner's pre-stat-scaling attack event is used only as a trigger, and the attacks
 * are left unchanged. The heal is built and scaled by the owner's heal factory, using the item
 * stored by ApplyItemBuff. It is then received by the chosen ally. ApplyToUnit must have stored
 * the unit before any attack fires.
 */
using UnityEngine;
using CombatSystem.Units.UnitComponents;
using Characters.Stats;
using Synthesis;
using Abilities;
using System.Collections.Generic;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/HealRandomAllyOnAttack")]
    public class HealRandomAllyOnAttackPassive : PassiveEffect
    {
        [SerializeField] private float baseHealRatio;
        [SerializeField] private ResourceTarget resourceTarget;
        [SerializeField] private Stat scaling;
        [SerializeField] private bool asPercent;

        private GameObject unit;
        /// <summary>
        /// Only ApplyItemBuff sets this before it is passed to CreateHeal. It stays null if
        /// ApplyItemBuff is never called.
        /// </summary>
        private Item item;

        public override void ApplyItemBuff(Item item)
        {
            this.item = item;
        }

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            unit = Unit;
            AttackFactoryComponent attackFactory = Unit.GetComponent<AttackFactoryComponent>();
            attackFactory.PreStatScalingEvents += OnAttacks;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            AttackFactoryComponent attackFactory = Unit.GetComponent<AttackFactoryComponent>();
            attackFactory.PreStatScalingEvents -= OnAttacks;
        }

        void OnAttacks(List<Attack> attacks, bool preview)
        {
            if (preview) return;
            // This is the owner's own team list, so the owner itself can be picked if the list
            // contains it.
            List<GameObject> allHeroes = unit.GetComponent<TeamComponent>().OurTeam.UnitInstances;
            List<GameObject> validTargets = new List<GameObject>();
            foreach (GameObject hero in allHeroes)
            {
                HealthComponent healthComponent = hero.GetComponent<HealthComponent>();
                // Full-health heroes and dead heroes are skipped. A hero at 40 of 50 health
                // qualifies, while one at 50 of 50 does not.
                if (healthComponent.CurrentMaxHealth != healthComponent.CurrentHealth && !healthComponent.Dead)
                {
                    validTargets.Add(hero);
                }
            }
            // If nobody is injured, no heal is even created.
            if (validTargets.Count == 0) return;
            // The integer overload of Random.Range excludes its maximum, so the index runs from 0
            // to Count - 1.
            GameObject targetHero = validTargets[Random.Range(0, validTargets.Count)];
            // The owner's factory and stats decide the amount, but the target receives it.
            List<Heal> heals = unit.GetComponent<HealFactoryComponent>().CreateHeal(baseHealRatio, resourceTarget, scaling, 1, 1, item, false, asPercent);
            targetHero.GetComponent<ReceiveHealComponent>().ReceiveHeal(heals[0]);
        }
    }
}
