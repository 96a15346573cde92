using System;
using System.Collections.Generic;
using Characters.UI;
using UnityEngine;

namespace AdventureParty.UI
{
    public class CharacterGridSelect : MonoBehaviour
    {
        [SerializeField]
        private bool destroyOnSelect = true;
        [SerializeField]
        private CharacterIcon elementPrefab;
        [SerializeField]
        private Transform elementParent;

        private List<CharacterIcon> elements = new List<CharacterIcon>();

        public bool DestroyOnSelect { get => destroyOnSelect; set => destroyOnSelect = value; }

        /// <summary>
        /// Shows a grid of the members; selecting one invokes onSelect with it
        /// </summary>
        public void SetUI(List<AdventurePartyMember> members, Action onBack, Action<AdventurePartyMember> onSelect)
        {
            foreach (CharacterIcon element in elements)
            {
                Destroy(element.gameObject);
            }
            elements.Clear();
            foreach (AdventurePartyMember member in members)
            {
                CharacterIcon element = Instantiate(elementPrefab, elementParent);
                element.SetUI(member, selected => Select(selected, onSelect));
                elements.Add(element);
            }
        }

        /// <summary>
        /// Closes the grid, or only hides it when it is kept to be shown again, and hands the member on
        /// </summary>
        private void Select(AdventurePartyMember member, Action<AdventurePartyMember> onSelect)
        {
            if (DestroyOnSelect)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
            onSelect?.Invoke(member);
        }
    }
}
