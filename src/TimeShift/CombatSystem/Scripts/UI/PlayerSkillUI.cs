/*
 * Builds one skill button per action and manages the menu's visibility around each choice. Each
 * button's press handler is the caller's onButtonPress combined with OnSkillButtonPress, which
 * hides this menu. Its undo is ReturnToSkillMenu, which shows the menu again, and its finish
 * handler also destroys the menu. Escape runs the stored undo and destroys the menu.
 */
using System;
using System.Collections.Generic;
using CombatSystem.Units;
using CombatSystem.Units.PlayerLogic;
using Library.UI;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
	/// <summary>
	/// The in-battle UI to show a player unit's skills
	/// </summary>
    public class PlayerSkillUI : MonoBehaviour
    {
		[SerializeField]
		GameObject skillButtonPrefab;
		[SerializeField]
		Transform elementParent;
		[SerializeField]
		Image skillBackground;
		[SerializeField]
		Text skillDescriptionField;

		public Image SkillBackground
		{
			get
			{
				return skillBackground;
			}

			set
			{
				skillBackground = value;
			}
		}

		public Text SkillDescriptionField
		{
			get
			{
				return skillDescriptionField;
			}

			set
			{
				skillDescriptionField = value;
			}
		}

		System.Action onUndo;
		/// <summary>
		/// Set the UI.
		/// </summary>
		/// <param name="onButtonPress"></param>
		/// <param name="actions"></param>
		/// <param name="OnUndo"></param>
		/// <param name="targetting"></param>
		/// <param name="OnFinish"></param>
		public void SetUI(Action onButtonPress, List<IUnitAction> actions, Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish)
		{
			onUndo = OnUndo;
			foreach (IUnitAction action in actions)
			{
				PlayerSkillUIElement element = Instantiate(skillButtonPrefab, elementParent).GetComponent<PlayerSkillUIElement>();
				// Delegate + combines handlers to run in order; a null onButtonPress yields just
				// OnSkillButtonPress, and the added destroy lambda ignores OnFinish's int
				// argument.
				element.SetUI(onButtonPress + OnSkillButtonPress,action, ReturnToSkillMenu, targetting, OnFinish + (a => Destroy(this.gameObject)));
			}

		}
      

		// Update is called once per frame
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				onUndo?.Invoke();
				Destroy(this.gameObject);
				
			}
		}

		void OnSkillButtonPress()
		{
			gameObject.SetActive(false);
		}

		void ReturnToSkillMenu()
		{
			Debug.Log("F?");
			gameObject.SetActive(true);
		}
	}
	
	
}
