/*
 * A consumable usable in combat, with a use count and an ItemAction whose effects fall back to the
 * serialized effects list.
 */
using UnityEngine;

using CombatSystem.Units;
using CombatSystem.Units.ActionEffects;

namespace Synthesis {
  [CreateAssetMenu(menuName = "Synthesis/CombatConsumableItem")]
  public class CombatConsumableItem : Item {
    [SerializeField]
    private int uses = 1;
    public int Uses {
      get => uses;
      set => uses = value;
    }
    // What the item does when used; its ConsumableEffectTraits add to it
    [SerializeField]
    private EffectList effects;
    [SerializeField]
    private ItemAction action = new ItemAction();
    public ItemAction Action {
      get {
        // Filled lazily, so once a trait has set Effects the serialized list is no longer put in
        // its place.
        if (action.Effects == null) action.Effects = effects;
        return action;
      }
    }
  }
}
