using CombatSystem.UI;
using CombatSystem.Units.PlayerLogic;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units
{
    public interface IUnitAction
    {
        /// <summary>
        /// Name, description and icon of the action, null for menu actions
        /// </summary>
        UnitActionInfo GetInfo();

        bool IsUsable(GameObject unit);

        void ModifyButton(GameObject unit, PlayerSkillUIElement element);

        /// <summary>
        /// Player path: choose the targets, then act; OnFinish gets the turn delay
        /// </summary>
        void PickTarget(Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish);

        /// <summary>
        /// Act on the given targets; OnFinish gets the turn delay
        /// </summary>
        void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish);
    }
}
