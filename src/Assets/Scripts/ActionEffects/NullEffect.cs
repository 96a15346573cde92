using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// An effect that does nothing and concludes immediately
    /// </summary>
    [CreateAssetMenuAttribute(menuName = "Combat/Actions/Effects/NullEffect")]
    public class NullEffect : ActionEffectScriptableObject, IActionEffect
    {
        /// <summary>
        /// concludes the effect without doing anything
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
        {
            // Completion is reported on the first MoveNext, before any frame passes, so callers
            // continue immediately.
            OnComplete.Invoke();
            yield return null;
        }
    }
}
