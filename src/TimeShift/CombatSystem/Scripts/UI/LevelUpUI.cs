/*
 * Shows one party member's level-up as old-to-new pairs on six animated elements: level, health,
 * mana, attack, defense and speed. Only the first entry of each list is read, but both whole lists
 * are passed back to the finish callback. That callback runs when the EscapeToBack component
 * raises its escape event or when Enter is pressed, and Enter also destroys this object.
 */
using System.Collections.Generic;
using AdventureParty;
using Characters;
using Library.UI;
using UnityEngine;

namespace CombatSystem.UI
{
	/// <summary>
	/// The UI for a party member to level up between rooms
	/// </summary>
    public class LevelUpUI : MonoBehaviour
    {
		AdventurePartyMember partyMember;
		Character preLevelCharacter;
		[SerializeField]
		LevelUpElement levelElement;
		[SerializeField]
		LevelUpElement hpElement;
		[SerializeField]
		LevelUpElement mpElement;
		[SerializeField]
		LevelUpElement atkElement;
		[SerializeField]
		LevelUpElement defElement;
		[SerializeField]
		LevelUpElement speedElement;

		System.Action OnFinishCallback;

		/// <summary>
		/// Set the UI
		/// </summary>
		/// <param name="partyMembers"></param>
		/// <param name="preLevelCharacters"></param>
		/// <param name="OnFinishCallback"></param>
		public void SetUI(List<AdventurePartyMember> partyMembers, List<Character> preLevelCharacters, System.Action<List<AdventurePartyMember>, List<Character>> OnFinishCallback)
		{
			partyMember = partyMembers[0];
			preLevelCharacter = preLevelCharacters[0];
			// Wrapping lets a parameterless action be registered with EscapeToBack while still
			// returning the lists; a null callback is allowed and does nothing.
			this.OnFinishCallback = () => { OnFinishCallback?.Invoke(partyMembers, preLevelCharacters); };
			this.gameObject.GetComponent<EscapeToBack>().OnEscape += this.OnFinishCallback;

			//make sure the current stat have been set
			preLevelCharacter.SetCurrentStats();
			partyMember.Character.SetCurrentStats();

			levelElement.SetUI(preLevelCharacter.Level, partyMember.Character.Level);
			hpElement.SetUI(preLevelCharacter.CurrentStats.Health, partyMember.Character.CurrentStats.Health);
			mpElement.SetUI(preLevelCharacter.CurrentStats.Mana, partyMember.Character.CurrentStats.Mana);
			atkElement.SetUI(preLevelCharacter.CurrentStats.Attack, partyMember.Character.CurrentStats.Attack);
			defElement.SetUI(preLevelCharacter.CurrentStats.Defense, partyMember.Character.CurrentStats.Defense);
			speedElement.SetUI(preLevelCharacter.CurrentStats.Speed, partyMember.Character.CurrentStats.Speed);

		}
		
		
		private void Update()
		{
			// If Enter is pressed before SetUI, the null-conditional skips the callback, but the
			// object is still destroyed.
			if (Input.GetKeyDown(KeyCode.Return))
			{
				OnFinishCallback?.Invoke();
				Destroy(this.gameObject);
			}
		}
	}
	
	
}
