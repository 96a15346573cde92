/*
 * A zone event that unlocks the set party member in the player's party. It then runs the base
 * behaviour, which unlocks this event's keys and invokes the finished callback.
 */
using UnityEngine;
using AdventureParty;
using System;
using Unlocks;
using Overworld.UI;
using NodeCanvas.DialogueTrees;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/CharacterUnlockEvent")]
    public class CharacterUnlockEvent : ZoneEvent
    {
        [SerializeField] AdventurePartyMember partyMember;

        public override void Run(Action OnFinishedCallback)
        {
            PlayerParty.Instance.UnlockCharacter(partyMember);
            base.Run(OnFinishedCallback);
        }
    }
}
