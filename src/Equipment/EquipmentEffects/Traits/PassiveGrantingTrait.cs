/*
 * A trait asset that stores one passive effect, which other code can read or replace through its
 * Passive property.
 */
using UnityEngine;
using CombatSystem;
using CombatSystem.Damage;
using CombatSystem.Moves;
using CombatSystem.Units;
using CombatSystem.Units.PassiveEffects;
using CombatSystem.Units.StatusEffects;

using Synthesis.Traits;

namespace Synthesis.Traits.EquipmentTraits {
  [CreateAssetMenu(menuName = "Synthesis/Traits/EquipmentTraits/PassiveGrantingTrait")]
  public class PassiveGrantingTrait : Trait {
    [SerializeField]
    private PassiveEffect passive;
    public PassiveEffect Passive {
      get => passive;
      set => passive = value;
    }
  }
}
