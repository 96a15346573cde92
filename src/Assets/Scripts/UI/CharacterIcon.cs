using System;
using AdventureParty;
using UnityEngine;

namespace Characters.UI
{
    public class CharacterIcon : MonoBehaviour
    {
        /// <summary>
        /// Shows the member; a click invokes onClick with it
        /// </summary>
        public void SetUI(AdventurePartyMember member, Action<AdventurePartyMember> onClick)
        {
            throw new NotImplementedException();
        }
    }
}
