/*
 * A difficulty select panel. SetUI records the level id, sets it as the localization term of the
 * name text, and shows the portraits whose GameObject name equals that id. Update refreshes the
 * loot bonus percentages every frame. The begin button strips the first 12 characters of the id
 * and passes the rest to LevelSwitch.GoToLevel with 3 as the second argument.
 */
using System.Collections.Generic;
using Overworld;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LevelSelect.Difficulty.UI
{
    public class DifficultySelectUI : MonoBehaviour
    {
        [SerializeField] private List<GameObject> levelPortraits;
        [SerializeField] private Text levelNameField;
        [SerializeField] Button beginLevelButton;
        [SerializeField] Text quantityField;
        [SerializeField] Text qualityField;
        private string levelId;

        private void Awake() {
            beginLevelButton.onClick.AddListener(BeginLevel);    
        }

        void Update()
        {
            // Shows the change from neutral as a percentage. A multiplier of 1.25 gives 125 - 100
            // = 25, written as "%25". The format keeps at most two decimals.
            quantityField.text = "%" + string.Format("{0:0.##}", DifficultyHandler.LootQuantityMultiplier * 100 - 100);
            qualityField.text = "%" + string.Format("{0:0.##}" , (DifficultyHandler.LootQualityModifier * 100 - 100));
        }

        public void SetUI(string levelNameId)
        {
            this.levelId = levelNameId;
            levelNameField.GetComponent<I2.Loc.Localize>().Term = levelNameId;
            // Only matching portraits are turned on; the others keep whatever active state they
            // had.
            foreach(var portrait in levelPortraits)
            {
                if(portrait.name == levelNameId)
                {
                    portrait.SetActive(true);
                }
            }
        }

        void BeginLevel()
        {
            // The id must be at least 12 characters long, or Remove throws. The result is stored
            // back into levelId.
            levelId = levelId.Remove(0, 12);
            LevelSwitch.GoToLevel(levelId, 3);
        }
    }
}
