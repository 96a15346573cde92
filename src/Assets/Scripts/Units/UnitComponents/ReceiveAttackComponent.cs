/*
 * Applies an incoming Attack to this unit. Listeners can act at four points, in order: before
 * defense, after defense, for redirection, and after damage is dealt. Defense is subtracted from
 * the exponent of physical, fire and water hits. Each hit's damage is then scaled, applied to
 * health and/or mana, and shown as floating text.
 */
using System;
using UnityEngine;

using Characters;
using CombatSystem.UI;
using Attributes.Ranks;
using Characters.Abilities;
using Attributes.Model;
using SynthesisExtensions;
using Attributes.Model.Values;

namespace CombatSystem.Units.UnitComponents
{
    public class ReceiveAttackComponent : MonoBehaviour
    {
        HealthComponent health;
        StatsComponent stats;
        Action<Attack> preDefenseEvents;
        Action<Attack> postDefenseEvents;
        Action<Attack> redirectEvents;
        Action<GameObject> onAttackReceivedEvents;

        public Action<Attack> PreDefenseEvents { get => preDefenseEvents; set => preDefenseEvents = value; }
        public Action<Attack> PostDefenseEvents { get => postDefenseEvents; set => postDefenseEvents = value; }
        public Action<Attack> RedirectEvents { get => redirectEvents; set => redirectEvents = value; }
        public Action<GameObject> OnAttackReceivedEvents { get => onAttackReceivedEvents; set => onAttackReceivedEvents = value; }

        #region Unity Methods
        private void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
        }
        #endregion

        public void ReceiveAttack(Attack attack)
        {
            PreDefenseEvents?.Invoke(attack);

            foreach (var hit in attack.Hits)
            {
                // Other damage types ignore defense. A Defense of 50 lowers the exponent by 0.5.
                if (hit.DamageType == Attack.DamageType.Physical || hit.DamageType == Attack.DamageType.Fire || hit.DamageType == Attack.DamageType.Water)
                {
                    hit.MultiplyingExponent -= stats.UnitStats.Defense/100.0f;
                }
            }

            PostDefenseEvents?.Invoke(attack);

            // Redirect listeners run after defense but before damage is applied, so they still see
            // the hits and can change them.
            RedirectEvents?.Invoke(attack);

            Vector3 offset = Vector3.zero;
            foreach (var hit in attack.Hits)
            {
                // Each exponent step is a factor of 1.5: damage 20 with exponent 0.5 becomes about
                // 24.5 and deals 24 after the cast. Damage is then raised to at least 1 and capped
                // at int.MaxValue so the int cast stays in range.
                hit.Damage *= Mathf.Pow(1.5f, hit.MultiplyingExponent);
                hit.Damage = Mathf.Max(1, hit.Damage);
                if (hit.Damage > int.MaxValue)
                    hit.Damage = int.MaxValue;
                // ResourceTarget is a flag set, so a hit marked for both takes the full damage
                // from health and from mana.
                if ((hit.ResourceTargetType & ResourceTarget.Health) != 0)
                    health.CurrentHealth -= (int)hit.Damage;
                if ((hit.ResourceTargetType & ResourceTarget.Mana) != 0)
                    GetComponent<ManaComponent>().CurrentMana -= (int)hit.Damage;
                // Only these three types show text. Each hit's label sits 0.8 units above the
                // previous one.
                if (hit.DamageType == Attack.DamageType.Physical)
                {
                    FloatingCombatTextMaker.Instance.MakeText(transform.position + offset, "-" + ((int)hit.Damage).ToString() + " HP", Color.white);
                }
                if (hit.DamageType == Attack.DamageType.Fire)
                {
                    FloatingCombatTextMaker.Instance.MakeText(transform.position + offset, "-" + ((int)hit.Damage).ToString() + " HP", Color.red + Color.yellow);
                }
                if (hit.DamageType == Attack.DamageType.Water)
                {
                    FloatingCombatTextMaker.Instance.MakeText(transform.position + offset, "-" + ((int)hit.Damage).ToString() + " HP", Color.blue);
                }

                offset += Vector3.up * 0.8f;
            }

            OnAttackReceivedEvents?.Invoke(gameObject);
            attack.OnAttackReceived?.Invoke(gameObject, attack);
        }
    }
}
