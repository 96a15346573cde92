namespace Synthesis.Traits {
  // A trait that changes the item it is on when that item is made
  public interface ISynthesisTimeTrait {
    void ModifyItem(Item item);
  }
}
