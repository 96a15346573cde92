/*
 * Draws one inherent-trait bar. The bar is colored by crafting type and filled by how far the
 * trait value is toward the last threshold, with one marker per threshold placed along it. Markers
 * at or below the value turn white. The text shows the current value, the next threshold and the
 * name of the last reached trait result. Each call destroys the old markers before making new
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.UI
{
    public class SynthesisItemInherentElement : MonoBehaviour
    {
        [SerializeField] List<Color> BarColors = null;
        [SerializeField] Image bar = null;
        [SerializeField] Text currentValueField = null;
        [SerializeField] Text nextValueField = null;
        [SerializeField] Text currentTraitField = null;
        [SerializeField] GameObject markerPrefab = null;

        List<GameObject> markerInstances = new List<GameObject>();

        public void SetUI(Recipe.InherentTraitOption traitOption, int traitValue)
        {
            // Red, or any type not listed, keeps index 0, while Blue, Yellow and Purple map to 1
            // to 3, so BarColors needs at least four entries.
            var colorIndex = 0;
            if (traitOption.RequiredCraftingType == Item.CraftingType.Blue)
            {
                colorIndex = 1;
            }
            if (traitOption.RequiredCraftingType == Item.CraftingType.Yellow)
            {
                colorIndex = 2;
            }
            if (traitOption.RequiredCraftingType == Item.CraftingType.Purple)
            {
                colorIndex = 3;
            }
            bar.color = BarColors[colorIndex];
            bar.fillAmount = 0;
            nextValueField.text = "0";
            currentValueField.text = traitValue.ToString();
            int lastTraitIndex = -1;
            int nextTraitIndex = 0;
            // maxValue stays -1 only when there are no thresholds. In that case the fill stays 0
            // and the marker loop does not run.
            float maxValue = -1;
            if (traitOption.ValueThresholds.Count != 0)
            {
                maxValue = traitOption.ValueThresholds[traitOption.ValueThresholds.Count - 1];
                // The last threshold counts as the maximum and the value is clamped to it. With
                // thresholds 10, 20 and 40, a value of 30 fills 0.75 and a value of 50 fills 1.
                bar.fillAmount = Mathf.Min(traitValue, maxValue) / maxValue;
            }

            foreach (GameObject marker in markerInstances)
            {
                Destroy(marker);
            }
            markerInstances.Clear();
            for (int i = 0; i < traitOption.ValueThresholds.Count; i++)
            {
                markerInstances.Add(Instantiate(markerPrefab, bar.transform));
                Vector3 position = Vector3.zero;
                float barRectWidth = bar.rectTransform.rect.xMax - bar.rectTransform.rect.xMin;
                // Starting at minus half the width treats the bar's center as x 0. On a 200-wide
                // bar with a maximum of 40, threshold 10 lands at -100 + 50 = -50.
                position.x = -barRectWidth / 2f + (traitOption.ValueThresholds[i] / maxValue) * barRectWidth;
                markerInstances[i].GetComponent<RectTransform>().localPosition = position;
                // With value 30 and thresholds 10, 20 and 40, indices 0 and 1 pass, which leaves
                // lastTraitIndex at 1 and nextTraitIndex at 2.
                if (traitOption.ValueThresholds[i] <= traitValue)
                {
                    lastTraitIndex = i;
                    nextTraitIndex = i + 1;
                    markerInstances[i].GetComponent<Image>().color = Color.white;
                }
                else
                {
                    markerInstances[i].GetComponent<Image>().color = bar.color;
                }
            }

            if (lastTraitIndex != -1)
            {
                if (traitOption != null && traitOption.InherentResults[lastTraitIndex] != null)
                {
                    currentTraitField.GetComponent<I2.Loc.Localize>().Term = traitOption.InherentResults[lastTraitIndex].NameKey;
                }
                else
                {
                    currentTraitField.GetComponent<I2.Loc.Localize>().Term = "";
                }
                // The reached threshold is written first and then replaced by the next one below
                // if there is one, so it stays only when every threshold is reached. For example,
                // a value of 30 shows 40, and a value of 50 also shows 40.
                nextValueField.text = traitOption.ValueThresholds[lastTraitIndex].ToString();
            }
            if (nextTraitIndex != traitOption.ValueThresholds.Count)
            {
                nextValueField.text = traitOption.ValueThresholds[nextTraitIndex].ToString();
            }

            // When no threshold is reached, the trait name is cleared and the next field shows the
            // first threshold, or "0" if there are no thresholds.
            if (lastTraitIndex == -1)
            {
                currentTraitField.GetComponent<I2.Loc.Localize>().Term = "";
            }
        }
    }
}
