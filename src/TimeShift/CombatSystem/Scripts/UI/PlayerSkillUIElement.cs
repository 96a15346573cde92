/*
 * Binds one skill button to an action. The action may adjust the button through ModifyButton, and
 * the button is made non-interactable when the action is unusable for the targetting object. A
 * click rechecks usability, then runs the press handler and starts target picking with the undo
 * and finish handlers. Hover shows the parent skill menu's background and the action's localized
 * description, and hover end hides the background.
 */
using System;
using Synthesis;
using CombatSystem.UI;
using CombatSystem.Units;
using CombatSystem.Units.PlayerLogic;
using Library.Localization;
using Library.Math;
using Library.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CombatSystem.UI
{
	/// <summary>
	/// A UI element for the skill menu.
	/// </summary>
    public class PlayerSkillUIElement : MonoBehaviour
    {
		[SerializeField]
		Text nameField;
		[SerializeField]
		Text costField;
		[SerializeField]
		Button button;
		public Text NameField
		{
			get
			{
				return nameField;
			}

			set
			{
				nameField = value;
			}
		}

		public Text CostField
		{
			get
			{
				return costField;
			}

			set
			{
				costField = value;
			}
		}

		public Button Button
		{
			get
			{
				return button;
			}

			set
			{
				button = value;
			}
		}

		PlayerSkillUI playerSkillUI;
		IUnitAction unitAction;
		/// <summary>
		/// Initialize the UI element. 
		/// </summary>
		/// <param name="onButtonPress"></param>
		/// <param name="action"></param>
		/// <param name="OnUndo"></param>
		/// <param name="targetting"></param>
		/// <param name="OnFinish"></param>
		public void SetUI(System.Action onButtonPress, IUnitAction action, System.Action OnUndo, PlayerTargetting targetting, System.Action<int> OnFinish)
		{
			// The parent PlayerSkillUI is looked up here, so the element must already sit under it
			// when SetUI runs, and OnHover relies on it.
			playerSkillUI = GetComponentInParent<PlayerSkillUI>();
			action.ModifyButton(targetting.gameObject, this);
			if (!action.IsUsable(targetting.gameObject))
			{
				button.interactable = false;
			}

			button.onClick.AddListener(()=>
			{
				// Usability is checked again at click time, so a click does nothing if the action
				// stopped being usable after setup.
				if (action.IsUsable(targetting.gameObject))
				{
					onButtonPress?.Invoke();
					action.PickTarget(OnUndo, targetting, OnFinish);
				}
			});
			unitAction = action;

			
			if (unitAction != null)
			{
				OnHoverGeneric onHoverGeneric = button.GetComponent<OnHoverGeneric>();
				onHoverGeneric.OnHoverEvents += OnHover;

				onHoverGeneric.OnHoverEndEvents += OnHoverEnd;
			}
		}

		
		/// <summary>
		/// Set the synergy this skill requires.
		/// </summary>
		/// <param name="requiredSynergy"></param>
		public void SetSynergyRequired(Synergy requiredSynergy)
		{
			
		}

		void OnHover()
		{
			playerSkillUI.SkillBackground.gameObject.SetActive(true);
			playerSkillUI.SkillDescriptionField.text = GlobalLocalize.Localize( unitAction.GetInfo().DescriptionKey);
		}

		void OnHoverEnd()
		{
			playerSkillUI.SkillBackground.gameObject.SetActive(false);
		}
	}
	
	
}
