/*
 * Builds the attacks a unit deals. Each of attackCount attacks gets its own copies of the given
 * hits, tagged with this unit as source, the DoT flag and the source item. Listeners on
 * PreStatScalingEvents can edit the fresh attacks. Then the selected stats raise each hit's
 * multiplying exponent and item quality scales damage, after which PostStatScalingEvents and
 * OnAttackEndEvents fire. The preview flag is only passed through to the two scaling events.
 * Stats, health and mana are cached in Awake, so those components must be on this object and
 * CreateAttack must not run before Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Characters.Stats;
using Characters;
using Synthesis;

namespace CombatSystem.Units.UnitComponents
{
    public class AttackFactoryComponent : MonoBehaviour
    {
        /// <summary>
        /// These receive the whole attack list and the preview flag. BuffManager subscribes to the
        /// post-scaling event to tick buffs whose duration counts attacks.
        /// </summary>
        private Action<List<Attack>, bool> preStatScalingEvents;
        private Action<List<Attack>, bool> postStatScalingEvents;
        private Action<GameObject> onAttackEndEvents;

        private StatsComponent stats;
        private HealthComponent health;
        private ManaComponent mana;

        public Action<List<Attack>, bool> PreStatScalingEvents
        {
            get
            {
                return preStatScalingEvents;
            }

            set
            {
                preStatScalingEvents = value;
            }
        }

        public Action<List<Attack>, bool> PostStatScalingEvents
        {
            get
            {
                return postStatScalingEvents;
            }

            set
            {
                postStatScalingEvents = value;
            }
        }

        public Action<GameObject> OnAttackEndEvents
        {
            get
            {
                return onAttackEndEvents;
            }

            set
            {
                onAttackEndEvents = value;
            }
        }

        void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
            mana = GetComponent<ManaComponent>();
        }

        public List<Attack> CreateAttack(float baseDamageRatio, Attack.DamageType damageType, Stat scaling, int attackCount, int hitCount, ResourceTarget resourceTargetType, Item sourceItem, bool DoT = false, bool preview = false)
        {
            // One hit object is added hitCount times, but the overload below copies each entry
            // into a new hit, so attacks never share it.
            Attack.AttackHit hit = new Attack.AttackHit();
            hit.Damage = baseDamageRatio;
            hit.DamageType = damageType;
            hit.ResourceTargetType = resourceTargetType;
            List<Attack.AttackHit> attackHits = new List<Attack.AttackHit>();
            // hitCount 3 with attackCount 2 gives two attacks of three hits each. hitCount 0 gives
            // attacks with no hits, and attackCount 0 gives an empty list that still goes through
            // the events.
            for (int i = 0; i < hitCount; i++)
            {
                attackHits.Add(hit);
            }

            return CreateAttack(attackHits, scaling, attackCount, sourceItem, DoT, preview);
        }

        public List<Attack> CreateAttack(List<Attack.AttackHit> attackHits, Stat scaling, int attackCount, Item sourceItem, bool DoT, bool preview = false)
        {
            List<Attack> attacks = new List<Attack>();
            for (int i = 0; i < attackCount; i++)
            {
                Attack attack = new Attack();

                for (int j = 0; j < attackHits.Count; j++)
                {
                    // Only Damage, DamageType and ResourceTargetType are copied; other hit fields
                    // keep the defaults of a new AttackHit.
                    attack.Hits.Add(new Attack.AttackHit());
                    attack.Hits[j].Damage = attackHits[j].Damage;
                    attack.Hits[j].DamageType = attackHits[j].DamageType;
                    attack.Hits[j].ResourceTargetType = attackHits[j].ResourceTargetType;
                }
                attack.Source = gameObject;
                attack.DoT = DoT;
                attack.SourceItem = sourceItem;
                attacks.Add(attack);
            }

            // This runs before scaling, so hits that listeners add or change here are scaled too.
            PreStatScalingEvents?.Invoke(attacks, preview);

            foreach (Attack attack in attacks)
            {
                // scaling is a flag set. Each flag present adds that value divided by 100 to every
                // hit's exponent; for example, Attack 150 plus Defense 50 adds 2.0.
                if ((scaling & Stat.attack) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Attack / 100f;
                    }
                }
                if ((scaling & Stat.defense) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Defense / 100f;
                    }
                }
                if ((scaling & Stat.speed) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Speed / 100f;
                    }
                }
                if ((scaling & Stat.health) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Health / 100f;
                    }
                }
                if ((scaling & Stat.mana) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Mana / 100f;
                    }
                }
                if ((scaling & Stat.currentHealth) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += health.CurrentHealth / 100f;
                    }
                }
                if ((scaling & Stat.currentMana) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += mana.CurrentMana / 100f;
                    }
                }
                if ((scaling & Stat.missingHealth) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += health.MissingHealth / 100f;
                    }
                }
                if ((scaling & Stat.missingMana) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += mana.MissingMana / 100f;
                    }
                }
                if ((scaling & Stat.totalHealth) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += health.CurrentMaxHealth / 100f;
                    }
                }
                if ((scaling & Stat.totalMana) != 0)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.MultiplyingExponent += mana.CurrentMaxMana / 100f;
                    }
                }
                // Quality multiplies the base Damage instead of the exponent, and it is skipped
                // when no item is given.
                if ((scaling & Stat.itemQuality) != 0 && sourceItem != null)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.Damage *= sourceItem.QualityModifier;
                    }
                }
            }

            // Fires after every attack is scaled; the end event that follows reports this unit.
            PostStatScalingEvents?.Invoke(attacks, preview);

            OnAttackEndEvents?.Invoke(gameObject);

            // The returned list is the same one the events saw, including any changes they made.
            return attacks;
        }

        
    }
}
