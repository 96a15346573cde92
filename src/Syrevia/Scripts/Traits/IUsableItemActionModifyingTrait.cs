/*
 * A trait gets one ItemAction to change; nothing is returned.
 */
using CombatSystem.Units;

namespace Synthesis.Traits {
  public interface IUsableItemActionModifyingTrait {
    void ModifyAction(ItemAction action);
  }
}
