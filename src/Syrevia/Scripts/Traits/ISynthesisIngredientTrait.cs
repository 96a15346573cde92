namespace Synthesis.Traits {
  // An ingredient's trait that changes the item crafted from it
  public interface ISynthesisIngredientTrait {
    void ModifySynthesisItem(Item item);
  }
}
