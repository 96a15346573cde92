/*
 * Each frame, reads the player team from the TurnOrderHandler on this object and passes its
 * current synergy to every element; it does nothing while there is no team.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.UI
{
	public class PlayerSynergyUI : MonoBehaviour
    {
		[SerializeField]
		List<PlayerSynergyUIElement> elements;

		Team playerTeam;
		// Use this for initialization
		void Awake()
		{
		}
      

      
		// Update is called once per frame
		void Update()
		{
			playerTeam = GetComponent<TurnOrderHandler>().Players;
			if (playerTeam == null)
				return;

			foreach (PlayerSynergyUIElement element in elements)
			{
				element.SetUI(playerTeam.CurrentSynergy);
			}
		}
	}
	
	
}
