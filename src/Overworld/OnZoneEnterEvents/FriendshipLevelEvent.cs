/*
 * A zone event that sets the chosen party member's FriendshipLevel to a fixed value, then runs the
 * base behaviour. The old level is replaced, not added to, so a lower value can lower it.
 */
using System;
using AdventureParty;
using NodeCanvas.DialogueTrees;
using Overworld.UI;
using Unlocks;
using UnityEngine;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/FriendshipLevelEvent")]
    public class FriendshipLevelEvent : ZoneEvent
    {
        [SerializeField] int frienshipLevel;
        [SerializeField] AdventurePartyMember partyMember;

        public override void Run(Action OnFinishedCallback)
        {
            partyMember.FriendshipLevel = frienshipLevel;
            base.Run(OnFinishedCallback);
        }
    }
}
