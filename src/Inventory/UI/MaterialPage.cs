/*
 * Lists, as spawned icons, each requirement category that an item matches. Each SetUI call
 * destroys the icons from the last call and then spawns one for each matching category, in list
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using Synthesis.Recipes;

namespace Inventory.UI
{
    public class MaterialPage : MonoBehaviour
    {
        [SerializeField]
        private GameObject iconPrefab;
        [SerializeField]
        private Transform contentParent;
        [SerializeField]
        private List<RecipeRequirement> categories;
        /// <summary>
        /// Icons spawned by the last SetUI; they are destroyed on the next call.
        /// </summary>
        private List<GameObject> instances = new List<GameObject>();

        public void SetUI(Synthesis.Item target)
        {
            foreach (GameObject i in instances) Destroy(i);
            instances.Clear();

            foreach (RecipeRequirement req in categories)
            {
                if (req.Matches(target))
                {
                    var instance = Instantiate(iconPrefab, contentParent);
                    instance.GetComponent<MaterialIconElement>().SetUI(req);
                    instances.Add(instance);
                }
            }
        }
    } 
}
