/*
 * A zone event that moves the items held in the party's adventure inventory over using
 * AddItemsToInventory, then sets the base keys and invokes the callback.
 */
using UnityEngine;
using AdventureParty;
using System;
using Unlocks;
using Overworld.UI;
using NodeCanvas.DialogueTrees;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/DepositAdventureInventoryEvent")]
    public class DepositAdventureInventoryEvent : ZoneEvent
    {
        public override void Run(Action OnFinishedCallback)
        {
            PlayerParty.Instance.AdventureInventory.AddItemsToInventory();
            base.Run(OnFinishedCallback);
        }
    }
}
