/*
 * Adds an inherit entry to an overworld click menu and, when it is chosen, spawns a menu prefab
 * and hands its StoreInheritUI the NPC's store and a recipe requirement.
 */
using Overworld.TopDownCharacterControls.Clickables;
using Stores.UI;
using Synthesis.Recipes;
using UnityEngine;

namespace Stores
{
    public class StoreInherit : MonoBehaviour
    {
        [SerializeField] CreateOverworldInteractableMenuOnClick menu;
        [SerializeField] StoreNPC store;
        [SerializeField] GameObject menuPrefab;
        GameObject menuInstance;
        [SerializeField] RecipeRequirement requirement;

        void Start()
        {
            // The action and its localisation key are appended in the same step, one entry per
            // list.
            menu.Actions.Add(OnMenuClick);
            menu.ButtonNames.Add("menu.inherit");
        }

        public void OnMenuClick()
        {
            menuInstance = Instantiate(menuPrefab);
            // store.Store is read at click time, so a cached store adopted in StoreNPC.Start is
            // the one passed.
            menuInstance.GetComponent<StoreInheritUI>().SetUI(store.Store, requirement);
        }
    }
}
