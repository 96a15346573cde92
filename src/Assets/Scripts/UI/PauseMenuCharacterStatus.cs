/*
 * Each frame, shows the portrait and HP/MP text and bars for the active party member at
 * partyPosition, and hides the art when that position has no member.
 */
using AdventureParty;
using UnityEngine;
using UnityEngine.UI;

namespace Characters.UI
{
    public class PauseMenuCharacterStatus : MonoBehaviour
    {
        [SerializeField]
        private Image characterIcon;

        [SerializeField]
        private Text hpField;

        [SerializeField]
        private Text mpField;

        [SerializeField]
        private Image hpBar;

        [SerializeField]
        private Image mpBar;

        [SerializeField]
        private int partyPosition;

        [SerializeField]
        private GameObject artParent;

        void Update()
        {
            // The null-conditional handles an empty party slot, but partyPosition must still be a
            // valid index into ActiveCharacters.
            var chara = PlayerParty.Instance.ActiveCharacters[partyPosition]?.Character;
            if (chara == null)
            {
                artParent.SetActive(false);
                return;
            }
            else
            {
                artParent.SetActive(true);
            }
            chara.SetCurrentStats();
            characterIcon.sprite = chara.CombatFaceIcon;
            hpField.text = (chara.CurrentStats.Health - chara.CurrentStats.CurrentHealthMissing).ToString();
            mpField.text = (chara.CurrentStats.Mana - chara.CurrentStats.CurrentManaMissing).ToString();
            // Casting the numerator to float makes the division fractional; Health 80 with 20
            // missing gives a fill of 60/80 = 0.75.
            hpBar.fillAmount = (float)(chara.CurrentStats.Health - chara.CurrentStats.CurrentHealthMissing) / chara.CurrentStats.Health;
            mpBar.fillAmount = (float)(chara.CurrentStats.Mana - chara.CurrentStats.CurrentManaMissing) / chara.CurrentStats.Mana;
        }
    }
}
