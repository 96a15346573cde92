using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdventureParty.UI
{
    public class CharacterGridSelect : MonoBehaviour
    {
        [SerializeField]
        private bool destroyOnSelect = true;

        public bool DestroyOnSelect { get => destroyOnSelect; set => destroyOnSelect = value; }

        /// <summary>
        /// Shows a grid of the members; selecting one invokes onSelect with it
        /// </summary>
        public void SetUI(List<AdventurePartyMember> members, Action onBack, Action<AdventurePartyMember> onSelect)
        {
            throw new NotImplementedException();
        }
    }
}
