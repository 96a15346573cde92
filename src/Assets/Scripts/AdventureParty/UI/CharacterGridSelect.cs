using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureParty.UI
{
    public class CharacterGridSelect : MonoBehaviour
    {
        [SerializeField]
        private bool destroyOnSelect = true;
        [SerializeField]
        private GameObject elementPrefab;
        [SerializeField]
        private Transform elementParent;

        private List<GameObject> elements = new List<GameObject>();

        public bool DestroyOnSelect { get => destroyOnSelect; set => destroyOnSelect = value; }

        /// <summary>
        /// Shows a grid of the members; selecting one invokes onSelect with it
        /// </summary>
        public void SetUI(List<AdventurePartyMember> members, Action onBack, Action<AdventurePartyMember> onSelect)
        {
            foreach (GameObject element in elements)
            {
                Destroy(element);
            }
            elements.Clear();
            foreach (AdventurePartyMember member in members)
            {
                GameObject element = Instantiate(elementPrefab, elementParent);
                Button button = element.GetComponentInChildren<Button>();
                button.image.sprite = member.FaceIcon;
                button.onClick.AddListener(() => Select(member, onSelect));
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
