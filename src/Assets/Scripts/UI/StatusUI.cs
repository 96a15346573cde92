/*
 * Builds the roster screen by assigning party members to icons in order: active members first,
 * then inactive ones. Icons without a member are hidden. Clicking an icon opens a
 * CharacterStatusUI for that member as a sibling of this object.
 */
using System.Collections.Generic;
using AdventureParty;
using UnityEngine;

namespace Characters.UI
{
    public class StatusUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject characterStatusUIPrefab;

        private GameObject characterStatusUIInstance;

        [SerializeField]
        private List<CharacterIcon> characterIcons;

        private void Awake()
        {
            var list = new List<AdventurePartyMember>();
            list.AddRange(PlayerParty.Instance.ActiveCharacters);
            list.AddRange(PlayerParty.Instance.InactiveCharacters);
            for (int i = 0; i < characterIcons.Count; i++)
            {
                var icon = characterIcons[i];
                // A null entry, such as an empty active slot, hides its icon but still takes up
                // its index, so icons keep the same positions as the list.
                if (i < list.Count && list[i] != null)
                {
                    icon.gameObject.SetActive(true);
                    icon.SetUI(list[i], MakeStatusUI);
                }
                else
                {
                    icon.gameObject.SetActive(false);
                }
            }
        }

        private void Update()
        {
            
        }

        private void MakeStatusUI(AdventurePartyMember target)
        {
            // Every call spawns a new status screen, and the field keeps only the most recent one.
            characterStatusUIInstance = Instantiate(characterStatusUIPrefab, transform.parent);
            characterStatusUIInstance.GetComponent<CharacterStatusUI>().SetUI(target);
        }

    }
}
