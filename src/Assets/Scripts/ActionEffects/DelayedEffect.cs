using System;
using System.Collections;
using System.Collections.Generic;
using CombatSystem.UI;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// This is a wrapper Scirptable object that delays the enactment of an effect by x seconds
    /// </summary>
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/DelayedEffect")]
    public class DelayedEffect : ActionEffectScriptableObject, IActionEffect
    {
        /// <summary>
        /// seconds to wait
        /// </summary>
        [SerializeField] private float delay;
        /// <summary>
        /// the ActionEffect to wrap
        /// </summary>
        [SerializeField] private ActionEffectScriptableObject effect;

        /// <summary>
        /// variable for seconds to wait
        /// </summary>
        public float Delay { get => delay; set => delay = value; }

        /// <summary>
        /// delays the enactment of an action's effect
        /// </summary>
        /// <param name="Source">The unit causing the effect</param>
        /// <param name="PrimaryTarget">A target selected along the way</param>
        /// <param name="SecondaryTargets">Additional units being affected by the effect</param>
        /// <param name="sourceItem">the source item of the effect</param>
        /// <param name="OnComplete">An action to be taken after the effect has concluded</param>
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem)
        {
            // A local copy is counted down, so the serialized delay is untouched and the asset can
            // run again. Example: delay 0.5 at 60 fps waits about 30 frames. A delay of 0 or less
            // waits no frames.
            float currentDelay = delay;
            while (currentDelay > 0)
            {
                currentDelay -= Time.deltaTime;
                yield return null;
            }
            if (effect != null)
            {
                // The wrapped effect gets an empty callback. This wrapper reports completion
                // itself after fully draining the inner routine.
                IEnumerator effectRoutine = (effect as IActionEffect)?.Action(Source, PrimaryTarget, SecondaryTargets, () => { }, sourceItem);
                // The inner routine is stepped by hand and its yielded values are passed on, so it
                // runs inside this coroutine instead of being started separately.
                while (effectRoutine.MoveNext())
                {
                    yield return effectRoutine.Current;
                }
            }
            // Reached whether or not an effect is assigned, so a null effect still waits the delay
            // and then completes.
            OnComplete.Invoke();
        }

        /// <summary>
        /// passes the buttom modification request to the effect we are wrapping
        /// </summary>
        /// <param name="element"></param>
        public override void ModifyButton(PlayerSkillUIElement element)
        {
            // Button setup is forwarded, so the wrapper targets the same way as the effect it
            // delays.
            effect?.ModifyButton(element);
        }
    }
}
