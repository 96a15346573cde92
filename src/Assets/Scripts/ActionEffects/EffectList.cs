using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// A Scriptable object that holds a list of other effects which it enacts in tandem
    /// </summary>
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/EffectList")]
    public class EffectList : ActionEffectScriptableObject, IActionEffect
    {
        /// <summary>
        /// effects we are combining
        /// </summary>
        [SerializeField] private List<ActionEffectScriptableObject> effects = new List<ActionEffectScriptableObject>();

        /// <summary>
        /// Effects field accessor for the effects we are combining
        /// </summary>
        public List<ActionEffectScriptableObject> Effects { get => effects; set => effects = value; }

        /// <summary>
        /// a coroutine that runs the effects in tandem and waits for them to conclude
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
        {
            // the coroutines that run the sub-Effects
            List<IEnumerator> routines = new List<IEnumerator>();

            // the coroutines that have finished
            List<IEnumerator> finishedRoutines = new List<IEnumerator>();
            for (int i = 0; i < Effects.Count; i++)
            {
                ActionEffectScriptableObject effect = Effects[i];
                // The variable is declared before assignment so the lambda captures it. Calling an
                // iterator method runs none of its body until MoveNext, so routine is already set
                // when the callback can fire.
                IEnumerator routine = null;
                routine = (effect as IActionEffect).Action(Source, PrimaryTarget, SecondaryTargets,
                    () =>
                    {
                        AddToRemoveList(routine, finishedRoutines, OnComplete);
                    }, sourceItem);
                routines.Add(routine);
            }

            // Each pass advances every live routine by one step, then yields one frame, so
            // sub-effects run side by side rather than one after another.
            while (routines.Count > 0)
            {
                for (int i = 0; i < routines.Count; i++)
                {
                    if (!routines[i].MoveNext())
                    {
                        // Finished routines are removed and i is stepped back so the element that
                        // shifts into slot i is not skipped.
                        routines.RemoveAt(i);
                        i--;
                    }
                }
                yield return null;
            }
        }

        // a callback passed to our effects to determine when each has finished, and when we should conclude
        // (callback: the funtion to call when we are finished)
        private void AddToRemoveList(IEnumerator routine, List<IEnumerator> finishedRoutines, Action callback)
        {
            finishedRoutines.Add(routine);
            // Completion is counted by reports, not by distinct routines. The outer OnComplete
            // fires once the number of reports equals the number of effects in the list.
            if (Effects.Count == finishedRoutines.Count)
            {
                callback?.Invoke();
            }
        }
    }
}
