using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// An effect that makes the source run
    /// </summary>
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/FleeEffect")]
    public class FleeEffect : ActionEffectScriptableObject, IActionEffect
    {
        /// <summary>
        /// makes the source run, removes them from the battle
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
        {
            // GetComponentInParent searches the unit and its ancestors, so the TurnOrderHandler
            // may sit on a parent object.
            Source.GetComponentInParent<TurnOrderHandler>().Flee();
            // The null-conditional call lets this effect run without a completion callback.
            OnComplete?.Invoke();
            yield return null;
        }
    }
}
