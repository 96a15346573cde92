/*
 * Acts as a clickable trait entry. SetUI shows the trait's localized name and stores the trait,
 * and a button click, wired up in Start, invokes whatever handlers were added to OnClickEvents. A
 * null trait blanks the name but leaves TargetTrait unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Synthesis.Recipes.UI
{
    public class TraitUIElement : MonoBehaviour
    {
        [SerializeField] Text nameField = null;
        [SerializeField] Button button = null;
        Action onClickEvents;
        public Action OnClickEvents { get { return onClickEvents; } set { onClickEvents = value; } }

        Traits.Trait targetTrait;
        public Traits.Trait TargetTrait { get { return targetTrait; } set { targetTrait = value; } }
        public bool Inherent;

        void Start()
        {
            button.onClick.AddListener(OnClick);
        }

        public void SetUI(Traits.Trait trait)
        {
            if (trait == null)
            {
                nameField.GetComponent<I2.Loc.Localize>().Term = "";
                return;
            }
            nameField.GetComponent<I2.Loc.Localize>().Term = trait.NameKey;
            TargetTrait = trait;
        }

        void OnClick()
        {
            // The null-conditional makes a click with no subscribers do nothing.
            OnClickEvents?.Invoke();
        }
    }
}
