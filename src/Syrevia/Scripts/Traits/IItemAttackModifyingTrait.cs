/*
 * A trait changes the given attack list itself; nothing is returned.
 */
using System.Collections.Generic;

using CombatSystem;

namespace Synthesis.Traits {
  public interface IItemAttackModifyingTrait {
    void ModifyAttacks(List<Attack> attacks);
  }
}
