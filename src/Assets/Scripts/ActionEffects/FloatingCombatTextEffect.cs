/*
 * Shows localized floating text, tinted and with an icon, at the source unit's position, then
 * calls OnComplete straight away.
 */
using CombatSystem.UI;
using Synthesis;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenuAttribute(menuName = "Combat/Actions/Effects/FloatingCombatTextEffect")]
    public class FloatingCombatTextEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField] private string textId;
        [SerializeField] private Color textColor;
        [SerializeField] private Sprite icon;

        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Item sourceItem)
        {
            // Targets are ignored, and textId goes through the localizer before it is displayed.
            FloatingCombatTextMaker.Instance.MakeText(Source.transform.position, Library.Localization.GlobalLocalize.Localize(textId), textColor, icon);
            // Completion is signalled before the coroutine's only yield.
            OnComplete?.Invoke();
            yield return null;
        }
    }
}
