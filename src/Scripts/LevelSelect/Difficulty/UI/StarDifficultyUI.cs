/*
 * Sets the star difficulty level with a row of star buttons. Clicking a star sets the level to
 * that star's 1-based position, lights it and every star before it, and dims the rest. UpdateStars
 * writes the level to DifficultyHandler on every call, including the call that restores the
 * current level on Awake.
 */
using LevelSelect.Difficulty;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LevelSelect.Difficulty.UI
{
    public class StarDifficultyUI : MonoBehaviour
    {
        [SerializeField] private List<Image> starImages;

        private void Awake()
        {
            int starNumber = 0;
            foreach (Image starImage in starImages)
            {
                starNumber++;
                // The lambda captures a fresh copy for each star. Capturing starNumber directly
                // would give every button the final count.
                int thisStarNumber = starNumber;
                starImage.GetComponentInParent<Button>().
                    onClick.AddListener(() =>
                {
                    UpdateStars(thisStarNumber);
                });
            }
            UpdateStars(DifficultyHandler.StarLevel);

        }

        void UpdateStars(int numberOfStars)
        {
            // numberOfStars must be between 0 and starImages.Count. A larger value indexes past
            // the list and throws.
            for (int i = 0; i < numberOfStars; i++)
            {
                starImages[i].enabled = true;
            }
            for (int i = numberOfStars; i < starImages.Count; i++)
            {
                starImages[i].enabled = false;
            }
            DifficultyHandler.StarLevel = numberOfStars;
        }
    }
}
