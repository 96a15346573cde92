using Synthesis.Recipes;
using UnityEngine;

namespace Stores.UI
{
    public class StoreInheritUI : MonoBehaviour
    {
        /// <summary>
        /// The store's trait inheritance service for the items matching the requirement
        /// </summary>
        public void SetUI(Store store, RecipeRequirement requirement)
        {
            throw new System.NotImplementedException();
        }
    }
}
