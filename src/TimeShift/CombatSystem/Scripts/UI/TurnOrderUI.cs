using System.Collections.Generic;
using CombatSystem.Units;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.PlayerLogic;
using UnityEngine;

namespace CombatSystem.UI
{
	/// <summary>
	/// Calculates and shows the order of attack for each entity.
	/// </summary>
    public class TurnOrderUI : MonoBehaviour
    {
		public static TurnOrderUI Instance;
		List<GameObject> units;
		List <GameObject> lastKnownUnits;
		[SerializeField]
		private List<TurnOrderFaceIcon> faceIcons;

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Start with an arbitrary UI. Really just for starting the description.
		/// </summary>
		/// <param name="Units">The units to start updating with</param>
		public void SetUI(List<GameObject> Units)
		{
			// Both fields share the caller's list at first. Sort later replaces units with a new
			// list, while lastKnownUnits keeps the caller's list.
			lastKnownUnits = units = Units;

			UpdateUI();
			
		}

		/// <summary>
		/// skipOne shifts icons up by one, leaving icon 0 untouched, and shortens the loop to stay
		/// in range.
		/// </summary>
		private void UpdateElements(bool skipOne = false)
		{
			for (int i = 0; i < faceIcons.Count - (skipOne ? 1 : 0); i++)
			{
				int j = i;
				if (skipOne)
					j++;

				
				
				if (units.Count > i)
				{				
					faceIcons[j].SetUI(units[i]);
				}
				else
				{
					faceIcons[j].SetUI(null);
				}
			}
			
		}

		/// <summary>
		/// Preview the next action, with an optional delay.
		/// </summary>
		/// <param name="currentUnit"></param>
		/// <param name="delay"></param>
		public void PreviewAction(GameObject currentUnit, int delay)
		{
			// Sort also puts currentUnit at the front of units, so UpdateElements rewrites icon 0
			// with the same unit.
			faceIcons[0].SetUI(currentUnit);
			Sort(currentUnit, delay);
			UpdateElements();
		}

		/// <summary>
		/// Update the UI.
		/// </summary>
		public void UpdateUI()
		{
			// While the player selects targets, the order stays frozen and only the icons refresh.
			if (!PlayerTargetting.CurrentlySelecting)
			{
				Sort();
			}
			UpdateElements();
		} 
	
		/// <param name="currentUnit"></param>
		/// <param name="delay"></param>
		void Sort(GameObject currentUnit = null, int delay = 0)
      {
			List<GameObject> sortedUnits = new List<GameObject>();
	        // Insertion sort. Each unit goes before the first sorted unit it precedes, or at the
	        // end if it precedes none. Destroyed (null) units are skipped.
	        for(int i = 0; i < lastKnownUnits.Count; i++)
	        {
		        GameObject unit = lastKnownUnits[i];
				
		        bool insert = false;
		        if (unit == null)
			        continue;
		        for (int j = 0; j < sortedUnits.Count; j++)
		        {
			        // The current unit is compared by its preview time with the delay applied.
			        // When the sorted unit is the current one, the result is negated to keep the
			        // same meaning.
			        if (currentUnit == unit)
			        { 
				        insert = unit.GetComponent<TurnTakingComponent>().PreviewIsBefore(delay, sortedUnits[j].GetComponent<TurnTakingComponent>());
			        }
					else if (sortedUnits[j] == currentUnit)
					{
						insert = !sortedUnits[j].GetComponent<TurnTakingComponent>().PreviewIsBefore(delay, unit.GetComponent<TurnTakingComponent>());
					}
					else
					{
						insert = unit.GetComponent<TurnTakingComponent>().IsBefore(sortedUnits[j].GetComponent<TurnTakingComponent>());
					}
					

					if (insert)
			        {
				        sortedUnits.Insert(j, unit);
				        break;
			        }
		        }
		        
		        if (!insert)
		        {
			        sortedUnits.Add(unit);
		        }
	        }
	        // If currentUnit is also in lastKnownUnits, it appears twice: first as acting now, and
	        // again at its previewed position.
	        if (currentUnit != null)
		        sortedUnits.Insert(0, currentUnit);

	        

	        units = sortedUnits;
		}
    }
}
