/*
 * A trait asset that changes every hit of every attack passed to it, adding a flat amount and then
 * scaling the damage.
 */
using System.Collections.Generic;
using UnityEngine;
using CombatSystem;
using CombatSystem.Damage;
using CombatSystem.Moves;
using CombatSystem.Units;
using CombatSystem.Units.PassiveEffects;
using CombatSystem.Units.StatusEffects;

using Synthesis.Traits;

namespace Synthesis.Traits.EquipmentTraits {
  [CreateAssetMenu(menuName = "Synthesis/Traits/EquipmentTraits/ItemDamageTrait")]
  public class ItemDamageTrait : Trait, IItemAttackModifyingTrait {
    [SerializeField]
    private int damageModifier;
    [SerializeField]
    private float damageMultiplier;
    public void ModifyAttacks(List<Attack> attacks) {
      foreach (Attack attack in attacks) {
        foreach (Attack.AttackHit hit in attack.Hits) {
          // Adding comes before multiplying: damage 10 with a modifier of 2 and a multiplier of
          // 1.5 becomes 18, not 17.
          hit.Damage += damageModifier;
          hit.Damage *= damageMultiplier;
        }
      }
    }
  }
}
