/*
 * Runs an item's effect as a unit action: once a target is picked, an animation effect list plays,
 * then the gameplay effect list, and only after that is the finish callback given the turn delay.
 * It is a plain serializable object rather than an asset. Effects, SourceItem and BonusActions are
 * not serialized, so they must be assigned at runtime before StartActing. BonusActions lets
 * another action act on the same source and targets.
 */
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.PlayerLogic;
using Synthesis;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units
{
    [Serializable]
    public class ItemAction : IUnitAction
    {
        [SerializeField]
        private float turnOrderMultiplier = 1;

        [SerializeField]
        private TargetRestriction target;
        private GameObject source;
        [SerializeField]
        private int turnOrderModifier;
        [SerializeField]
        private EffectList animEffects;

        private Item sourceItem;
        private EffectList effects;
        private Action<GameObject, GameObject, List<GameObject>, Action<int>> bonusActions;

        public TargetRestriction Target
        {
            get
            {
                return target;
            }

            set
            {
                target = value;
            }
        }

        public Item SourceItem
        {
            get
            {
                return sourceItem;
            }

            set
            {
                sourceItem = value;
            }
        }

        public EffectList Effects
        {
            get
            {
                return effects;
            }

            set
            {
                effects = value;
            }
        }

        public Action<GameObject, GameObject, List<GameObject>, Action<int>> BonusActions
        {
            get
            {
                return bonusActions;
            }

            set
            {
                bonusActions = value;
            }
        }

        public bool IsUsable(GameObject unit)
        {
            Debug.LogError("Should Never Happen, for now at least");

            return true;
        }

        public void ModifyButton(GameObject unit, UI.PlayerSkillUIElement element)
        {
            Debug.LogError("Should Never Happen");
        }

        public void PickTarget(Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish)
        {
            source = targetting.gameObject;

            // The confirm callback always uses the targetting unit as the source, so the actor is
            // whoever picked the target.
            targetting.StartTargetting(OnUndo, (PrimaryTarget, OtherTargets)=> StartActing(targetting.gameObject, PrimaryTarget, OtherTargets, OnFinish), Target);
        }

        public void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish)
        {
            int delay = Source.GetComponent<TurnTakingComponent>().DefaultTurnDelay;
            delay += turnOrderModifier;
            // The unit's default delay plus the modifier is scaled and truncated toward zero:
            // default 5242880, modifier 0 and multiplier 1.5 give 7864320.
            delay = (int)(delay * turnOrderMultiplier);
            IEnumerator routine = animEffects.Action(Source, PrimaryTarget, OtherTargets, () =>
            {
                Debug.Log("FFFF");

                // This sits inside the animation's completion callback, so gameplay effects start
                // only after the animation list finishes, and the delay reaches OnFinish at the
                // very end.
                IEnumerator effectsRoutine = Effects.Action(Source, PrimaryTarget, OtherTargets, () => OnFinish(delay), sourceItem);
                Source.GetComponent<MonoBehaviour>().StartCoroutine(effectsRoutine);
            }, sourceItem);
            Source.GetComponent<MonoBehaviour>().StartCoroutine(routine);

            // This runs right after the animation coroutine is started, not after it ends. A null
            // finish callback is passed so that only the effects chain above reports the delay.
            BonusActions?.Invoke(Source, PrimaryTarget, OtherTargets, null);
        }

        public UnitActionInfo GetInfo()
        {
            return null;
        }
    }
}
