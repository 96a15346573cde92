/*
 * Holds the unit's Character and notifies OnCharacterSet subscribers whenever SetCharacter stores
 * one; subscribers added later do not receive the current value.
 */
using Characters;
using System;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class CharacterComponent : MonoBehaviour
    {
        Character ourCharacter;
        Action<Character> onCharacterSet;
        public Character OurCharacter { get => ourCharacter; }
        public Action<Character> OnCharacterSet { get => onCharacterSet; set => onCharacterSet = value; }
        public void SetCharacter(Character character)
        {
            ourCharacter = character;
            onCharacterSet?.Invoke(ourCharacter);
        }
    }
}
