/*
 * A clickable gathering node. The first click in range creates its menu, rolls the drops, moves
 * the game clock forward by hoursLost, and hooks the escape handler. Later clicks only re-activate
 * the same menu, with no new drops or time cost. On escape, the node destroys itself if the menu
 * holds no items, and then calls the stored done callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Synthesis;
using Library.UI;
using Inventory.DropTables;
using Library;
using TMPro;
using UnityEngine.UI;
using LevelSelect.Difficulty;
using GameTime;
using Overworld.UI;

namespace Overworld.TopDownCharacterControls.Clickables
{
    public class CreateCollectionNodeMenuOnClick : MonoBehaviour, IOverlworldClickable
    {
        [SerializeField] private float distance = 100000;
        [SerializeField] private float localQuantityMod = 1;
        [SerializeField] private GameObject menuPrefab;
        private GameObject menuInstance;
        private bool spawned;
        private Action whenDoneCallback;
        [SerializeField] private DropTable table;
        [SerializeField] private int minimumDrops;
        [SerializeField] private int maximumDrops;
        [SerializeField] private int hoursLost;
        public bool Click(GameObject player, Action onDone)
        {
            // Squared distances are compared, and a player at exactly the set distance counts as
            // out of range.
            bool inRange = (player.transform.position - transform.position).sqrMagnitude < distance * distance;
            if (inRange)
            {
                if (menuInstance == null)
                {
                    menuInstance = Instantiate(menuPrefab);
                    MakeDrops();
                    GameTimeHandler.CurrentDateTime.Hours += hoursLost;
                    EscapeToBack escape = menuInstance.GetComponent<EscapeToBack>();
                    escape.OnEscape += OnEscape;
                }
                else
                {
                    menuInstance.SetActive(true);
                }
                // Replaced on every click in range, so OnEscape calls the callback from the latest
                // click.
                whenDoneCallback = onDone;
               
            }
            // True only when the click was in range and a menu exists, so an out-of-range click is
            // not treated as handled.
            return inRange && menuInstance != null;
        }

        private void OnEscape()
        {
            //since no items are in it delete it!
            if (menuInstance.GetComponent<CollectionNodeUI>().IsEmpty())
            {
                // Destroys this node's GameObject, not the menu, so the empty node cannot be
                // clicked again.
                Destroy(gameObject);
            }
            whenDoneCallback();
        }

        private void MakeDrops()
        {
            List<Item> items = new List<Item>();
            // The integer Random.Range leaves out its upper bound, so the +1 includes
            // maximumDrops. For example, minimum 2 and maximum 4 give 2, 3 or 4.
            int count = UnityEngine.Random.Range(minimumDrops, maximumDrops + 1);
            // The cast drops the fraction. For example, 3 × 1.5 × 1 = 4.5 becomes 4.
            count = (int)(count * DifficultyHandler.LootQuantityMultiplier * localQuantityMod);
            // The party adjusts the count further, based on the drop table's material types.
            count = AdventureParty.PlayerParty.Instance.GetModifiedDropCount(count, table.MaterialTypes, table.MaterialType2s);
            for (int i = 0; i < count; i++)
            {
                items.Add(table.MakeItem());
            }
            menuInstance.GetComponent<CollectionNodeUI>().SetUI(items);
        }
    }
}
