using UnityEngine;

using CombatSystem.Units;

namespace Synthesis {
  [CreateAssetMenu(menuName = "Synthesis/CombatConsumableItem")]
  public class CombatConsumableItem : Item {
    [SerializeField]
    private int uses = 1;
    public int Uses {
      get => uses;
      set => uses = value;
    }
    [SerializeField]
    private ItemAction action = new ItemAction();
    public ItemAction Action => action;
  }
}
