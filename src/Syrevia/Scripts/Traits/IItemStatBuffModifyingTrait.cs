/*
 * A trait changes the given stat-buff list itself; nothing is returned.
 */
using System.Collections.Generic;

using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;

namespace Synthesis.Traits {
  public interface IItemStatBuffModifyingTrait {
    void ModifyBuffs(List<StatBuff> buffs);
  }
}
