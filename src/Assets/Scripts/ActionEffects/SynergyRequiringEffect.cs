using Synthesis.Traits;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// A Scriptable object that enacts another effect only when the source's team synergy matches a requirement
    /// </summary>
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/SynergyRequiringEffect")]
    public class SynergyRequiringEffect : ActionEffectScriptableObject, IActionEffect
    {
        // teh synergy to check for
        [BitMask(typeof(Synergy))]
        [SerializeField] private Synergy requiredSynergy;
        // the effect to execute if its true
        [SerializeField] private ActionEffectScriptableObject effect;
        // if we are being true/false in an exact way or an at least way
        [SerializeField] private bool exact;
        // if we are checking for false instead of true
        [SerializeField] private bool inverse;

        /// <summary>
        /// a coroutine that checks the team synergy and, if the requirement holds, runs the effect and waits for it to conclude
        /// </summary>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
        {

            // Non-exact checks pass when any flag is shared. Example: required A|B with team
            // synergy A passes. A requiredSynergy of 0 shares no flag, so this branch always
            // skips.
            if (!inverse && !exact && (requiredSynergy & Source.GetComponent<UnitComponents.TeamComponent>().OurTeam.CurrentSynergy) == 0)
            {
                OnComplete.Invoke();
            }
            else if (inverse && !exact && ((requiredSynergy & Source.GetComponent<UnitComponents.TeamComponent>().OurTeam.CurrentSynergy) != 0))
            {
                // Inverse, non-exact: skip when any required flag is present. Example: required
                // A|B with team A is skipped.
                OnComplete.Invoke();
            }
            else if (!inverse && exact && requiredSynergy != Source.GetComponent<UnitComponents.TeamComponent>().OurTeam.CurrentSynergy)
            {
                // Exact checks compare the whole mask. Required A|B with team A is skipped here,
                // and so is team A|B|C.
                OnComplete.Invoke();
            }
            else if (inverse && exact && requiredSynergy == Source.GetComponent<UnitComponents.TeamComponent>().OurTeam.CurrentSynergy)
            {
                // Inverse, exact: skip only when the team synergy equals the required mask
                // exactly.
                OnComplete.Invoke();
            }
            else
            {
                // OnComplete is handed to the wrapped effect, which must invoke it. On the skip
                // paths above, completion is reported at once, with no yield.
                IEnumerator routine = (effect as IActionEffect).Action(Source, PrimaryTarget, SecondaryTargets, OnComplete, sourceItem);
                while (routine.MoveNext())
                {
                    yield return routine.Current;
                }
            }

        }
    }
}
