/*
 * On Awake this button finds the LevelSelectUI above it, hooks up its click, and turns off
 * interaction if the world level is below the minimum. A press either goes straight to the level,
 * when noDifficulty is set, or opens the difficulty select panel for it.
 */
using LevelSelect.Difficulty;
using UnityEngine;
using UnityEngine.UI;

namespace LevelSelect.UI
{
    public class LevelSelectButton : MonoBehaviour
    {
        private Button button;
        [SerializeField] private string levelId;
        
        private LevelSelectUI levelSelectUI;

        [SerializeField] bool noDifficulty;

        [SerializeField] private int minimumWorldLevel;

        void Awake()
        {
            levelSelectUI = GetComponentInParent<LevelSelectUI>();
            button = GetComponent<Button>();
            button.onClick.AddListener(OnPress);
            // Checked only once, in Awake, so a later rise in WorldLevel does not re-enable the
            // button. For example, a minimum of 2 with WorldLevel 1 leaves it not interactable.
            if(minimumWorldLevel > DifficultyHandler.WorldLevel)
            {
                button.interactable = false;
            }
        }

        void OnPress()
        {
            if(noDifficulty)
            {
                levelSelectUI.GoToLevel(levelId);
            }
            else
            {
                levelSelectUI.OpenDifficultySelect(levelId);
            }
        }

    }
}
