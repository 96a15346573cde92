/*
 * A clickable portrait that shows a party member's face icon and reports that member to a callback
 * when its button is pressed.
 */
using System;
using AdventureParty;
using UnityEngine;
using UnityEngine.UI;

namespace Characters.UI
{
    public class CharacterIcon : MonoBehaviour
    {
        [SerializeField]
        private Image icon;

        [SerializeField]
        private Button button;

        private AdventurePartyMember member;

        private Action<AdventurePartyMember> onClick;

        private void Awake()
        {
            // Registered once here, so later SetUI calls only swap the member and callback without
            // stacking listeners; before SetUI a click does nothing.
            button.onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Shows the member; a click invokes onClick with it
        /// </summary>
        public void SetUI(AdventurePartyMember member, Action<AdventurePartyMember> onClick)
        {
            this.member = member;
            this.onClick = onClick;
            icon.sprite = member.FaceIcon;
        }

        private void OnClick()
        {
            onClick?.Invoke(member);
        }
    }
}
