/*
 * Builds the crafting ability buttons for an assistant and shows the assistant's icon and swap
 * button; HideAssistantElements removes the buttons and hides those parts again.
 */
using Synthesis.Recipes.CraftingAbilities.UI;
using Stats;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Library;
using UI;

namespace Synthesis.Recipes.CraftingAbilities.UI
{
    public class CraftingAbilityUI : MonoBehaviour
    {
        [SerializeField] GameObject craftingAbilityElement;
        [SerializeField] Transform craftingAbilityParent;
        [SerializeField] Image assistantIcon;
        [SerializeField] GameObject assistantIconParent;
        [SerializeField] GameObject assistantSwapButton;
        List<GameObject> elements = new List<GameObject>();

        #region Public Functions
        public void SetUI(List<CraftingAbility> abilities, System.Action callbackForElements, SynthesisItem synthesisItem, Sprite assistantSprite)
        {
            // Buttons from an earlier call are destroyed before the new set is built, one per
            // ability, each given the shared callback and synthesis item.
            foreach (GameObject g in elements)
            {
                Destroy(g);
            }
            foreach (CraftingAbility ability in abilities)
            {
                GameObject instance = Instantiate(craftingAbilityElement, craftingAbilityParent);
                elements.Add(instance);
                instance.GetComponent<CraftingAbilityElement>().SetUI(ability, callbackForElements, synthesisItem);
            }

            assistantIcon.sprite = assistantSprite;
            // Turned back on here because HideAssistantElements switches them off.
            assistantIconParent.SetActive(true);
            assistantSwapButton.SetActive(true);
        }

        public void HideAssistantElements()
        {
            foreach (GameObject g in elements)
            {
                Destroy(g);
            }

            assistantIconParent.SetActive(false);
            assistantSwapButton.SetActive(false);
        }
        #endregion
    }
}
