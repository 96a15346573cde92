/*
 * Shows a unit's face in a turn-order slot. A null unit hides the image. Otherwise the character's
 * combat face is used, falling back to the TimeCard icon when none is found, and the icon blinks
 * while the unit is among the highlighted targets.
 */
using CombatSystem.Units;
using CombatSystem.Units.UnitComponents;
using Library.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
	public class TurnOrderFaceIcon : MonoBehaviour
    {
		[SerializeField]
		Image faceIcon;
		
		public void SetUI(GameObject unit)
		{
			if (unit == null)
			{
				faceIcon.enabled = false;
				return;
			}
			faceIcon.enabled = true;
			faceIcon.sprite = unit.GetComponent<CharacterComponent>()?.OurCharacter.CombatFaceIcon;
			if(faceIcon.sprite == null)
			{
				faceIcon.sprite = unit.GetComponent<TimeCard>()?.Icon;
			}
			if (CombatSystem.Units.PlayerLogic.PlayerTargetting.HighlightedUnits.Contains(unit))
			{
				SetTargetted();
			}
			else
			{
				UnsetTargetted();
			}
		}

		void SetTargetted()
		{
			GetComponent<BlinkIconColors>().Restart(true);
		}

		void UnsetTargetted()
		{
			GetComponent<BlinkIconColors>().DisableAndReset();
		}
		
	}
	
	
}
