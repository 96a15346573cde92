/*
 * Pulses the icon between the inactive and active colours while this element's synergy flags
 * overlap the current synergy, and holds the inactive colour otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Library.Math;

namespace CombatSystem.UI
{
	public class PlayerSynergyUIElement : MonoBehaviour
    {
		[SerializeField]
		[BitMask(typeof(Synergy))]
		Synergy synergy;
		[SerializeField]
		Color activeColor, inactiveColor;

		[SerializeField]
		Image icon;
		[SerializeField]
		float speed;
		bool active;
		float timer = 0;
      

		bool ascending = true;

		public void SetUI(Synergy currentSynergy)
		{
			if ((synergy & currentSynergy) != 0)
			{
				active = true;
			}
			else
			{
				icon.color = (inactiveColor);
				active = false;
			}
		}
      

		// Update is called once per frame
		void Update()
		{
			if (ascending)
			{
				
				timer += Time.deltaTime * speed;
			}
			else
			{
				timer -= Time.deltaTime * speed;
			}
			// The timer bounces between 0 and 1: for example, 1.2 reflects to 0.8 and turns down,
			// and -0.1 reflects to 0.1 and turns up.
			if (timer > 1)
			{
				timer = 1 - (timer % 1);
				ascending = false;
			}
			else if (timer < 0)
			{
				timer *= -1;
				ascending = true;
			}
			if (active)
			{
				icon.color = Color.Lerp(inactiveColor, activeColor, timer);
			}
				
		}
    }
}
