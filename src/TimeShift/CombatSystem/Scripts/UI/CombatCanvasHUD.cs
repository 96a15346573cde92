/*
 * Shows combat status for ally units and an inspect panel. SetUI binds unit i to the status panel
 * on the parent of frontline slot i and hides unused slots. Each frame, a right-click or active
 * target selection raycasts from the combat camera through the mouse; the first hit with a
 * TeamComponent in its parents is inspected, and a right-click on nothing clears the panel at
 * frame end.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

using Library.Math;
using Library.UI;
using CombatSystem.Units;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.PlayerLogic;
using I2.Loc;

namespace CombatSystem.UI
{
    public class CombatCanvasHUD : MonoBehaviour
    {
		public static CombatCanvasHUD Instance;
      
		[SerializeField]
		private List<GameObject> frontlineUnitParentObjects;
      

		[SerializeField]
		private UnitCombatStatusUI inspectUI;

		private void Awake()
		{
			Instance = this;
		}

		public void SetUI(Team allyTeam)
		{

			Instance = this;
			// Unit i is shown through slot i, so there must be at least as many slots as units.
			for (int i = 0; i < allyTeam.UnitInstances.Count; i++)
			{
				GameObject unit = allyTeam.UnitInstances[i];
				frontlineUnitParentObjects[i].transform.parent.GetComponent<UnitCombatStatusUI>().SetUI(unit);
			}
			for (int i = allyTeam.UnitInstances.Count; i < frontlineUnitParentObjects.Count; i++)
			{
				frontlineUnitParentObjects[i].SetActive(false);
			}
			StartCoroutine(ClearUI());
		}

		public void Update()
		{
			if (Input.GetMouseButtonDown(1) || PlayerTargetting.CurrentlySelecting)
			{
				RaycastHit[] hits = Physics.RaycastAll(CombatCamera.Instance.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition + new Vector3(0, 0, 1)));
				foreach (RaycastHit hit in hits)
				{
					TeamComponent team = hit.transform.GetComponentInParent<TeamComponent>();
					if (team != null)
					{
						// A left click this frame leaves the panel as it is, but the early return
						// still skips the right-click clear below.
						if (!Input.GetMouseButtonDown(0))
						{
							inspectUI.SetUI(team.gameObject);
						}
						return;
					}
				}
			}
			if (Input.GetMouseButtonDown(1))
				StartCoroutine(ClearUI());       

		}
	
      

		private IEnumerator ClearUI()
		{
			yield return new WaitForEndOfFrame();
			inspectUI.SetUI(null);
		}
      
	}
	
	
}
