using System.Collections.Generic;
using UnityEngine;

namespace LevelSelect.Difficulty
{
    /// <summary>
    /// Hands the scene's world modifiers (one per world level, from 0) and star modifiers (one per star, from 1) to DifficultyHandler
    /// </summary>
    public class DifficultyModifierLoader : MonoBehaviour
    {
        [SerializeField] private List<DifficultyModifier> worldModifiers;
        [SerializeField] private List<DifficultyModifier> starModifiers;

        private void Awake()
        {
            DifficultyHandler.PossibleWorldModifiers = worldModifiers;
            DifficultyHandler.PossibleStarModifiers = starModifiers;
        }
    }
}
