/*
 * A data-driven unit action asset: requirements gate and pay for it, a target restriction decides
 * how targets are chosen, and an effect list carries it out. PickTarget previews the resulting
 * turn delay on the turn order UI, then either acts at once or hands off to player targetting.
 * StartActing pays costs, runs the effects as a coroutine on the source, and reports the delay
 * when they finish.
 */
using CombatSystem.Units.ActionEffects;
using CombatSystem.Units.ActionRequirements;
using CombatSystem.Units.PlayerLogic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units
{
    [CreateAssetMenu(menuName = "Combat/Actions/SimpleUnitAction")]
    public class SimpleUnitAction : ScriptableObject, IUnitAction
    {
        [SerializeField]
        private float turnOrderMultiplier = 1;
        [SerializeField]
        private UnitActionInfo info;

        /// <summary>
        /// Lets serialized data stored under the name target load into this field.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("target")]
        [SerializeField]
        private TargetRestriction targettingRestriction;
        private GameObject source;
        [SerializeField]
        private int turnOrderModifier;

        [SerializeField]
        private ActionRequirementList requirements;
        [SerializeField]
        private EffectList effects;

        public UnitActionInfo Info
        {
            get
            {
                return info;
            }

            set
            {
                info = value;
            }
        }

        public TargetRestriction TargettingRestriction
        {
            get
            {
                return targettingRestriction;
            }

            set
            {
                targettingRestriction = value;
            }
        }

        public bool IsUsable(GameObject unit)
        {
            return requirements == null || requirements.RequirementsMet(unit);
        }

        public void ModifyButton(GameObject unit, UI.PlayerSkillUIElement element)
        {
            requirements?.ModifyButton(unit, element);
            effects?.ModifyButton(element);

            // Sets the localization term rather than the text, so the I2 Localize component on the
            // name field fills in the name.
            element.NameField.GetComponent<I2.Loc.Localize>().Term = info.NameKey;
        }

        public void PickTarget(Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish)
        {
            int delay = targetting.GetComponent<TurnTakingComponent>().DefaultTurnDelay;
            delay += turnOrderModifier;
            // Uses the same formula as StartActing: speed 499 gives a default delay of 5242880,
            // and with modifier 0 and multiplier 2 the preview shows 10485760.
            delay = (int)(delay * turnOrderMultiplier);
            UI.TurnOrderUI.Instance.PreviewAction(targetting.gameObject, delay);

            source = targetting.gameObject;

            // Self acts immediately on the caster with an empty target list. None acts with null
            // targets, so effects used with None get nulls. Every other type goes through player
            // targetting.
            if (TargettingRestriction.Type == TargetRestriction.TargetType.Self)
            {
                StartActing(targetting.gameObject, targetting.gameObject, new List<GameObject>(), OnFinish);
            }
            else if (TargettingRestriction.Type != TargetRestriction.TargetType.None)
            {
                targetting.StartTargetting(OnUndo, (PrimaryTarget, OtherTargets) => StartActing(targetting.gameObject, PrimaryTarget, OtherTargets, OnFinish), TargettingRestriction);
            }
            else
            {
                StartActing(targetting.gameObject, null, null, OnFinish);
            }
        }

        public void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish)
        {
            // Costs are paid before any effect coroutine starts.
            requirements?.PayRequirements(Source);

            int delay = Source.GetComponent<TurnTakingComponent>().DefaultTurnDelay;
            delay += turnOrderModifier;
            delay = (int)(delay * turnOrderMultiplier);
            // Null is passed as the source item because this action carries no item.
            IEnumerator routine = effects.Action(Source, PrimaryTarget, OtherTargets, () => OnFinish(delay), null);
            Source.GetComponent<MonoBehaviour>().StartCoroutine(routine);
        }

        public UnitActionInfo GetInfo()
        {
            return info;
        }
    }
}
