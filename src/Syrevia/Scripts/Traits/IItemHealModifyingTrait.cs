/*
 * A trait changes the given heal list itself; nothing is returned.
 */
using System.Collections.Generic;

using CombatSystem;

namespace Synthesis.Traits {
  public interface IItemHealModifyingTrait {
    void ModifyHeals(List<Heal> heals);
  }
}
