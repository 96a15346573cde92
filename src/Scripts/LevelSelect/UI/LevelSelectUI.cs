/*
 * Opens the difficulty panel by instantiating its prefab and passing the level id through.
 * GoToLevel strips a 12-character prefix in the same way DifficultySelectUI does before calling
 * LevelSwitch.
 */
using System.Collections.Generic;
using LevelSelect.Difficulty.UI;
using Overworld;
using UnityEngine;

namespace LevelSelect.UI
{
    public class LevelSelectUI : MonoBehaviour
    {
        [SerializeField] GameObject difficultySelectPrefab;
        GameObject difficultySelectInstance;

        public void OpenDifficultySelect(string levelId)
        {
            // Each call creates a new panel. The field only points to the latest one.
            difficultySelectInstance = Instantiate(difficultySelectPrefab);
            difficultySelectInstance.GetComponent<DifficultySelectUI>().SetUI(levelId);
        }

        public void GoToLevel(string levelId)
        {
            levelId = levelId.Remove(0, 12);
            LevelSwitch.GoToLevel(levelId, 3);
        }
    }
}
