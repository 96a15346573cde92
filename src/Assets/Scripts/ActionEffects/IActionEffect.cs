using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    public interface IActionEffect
    {
        /// <summary>
        /// a coroutine that performs the effect and invokes OnComplete when it is done
        /// </summary>
        IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, Action OnComplete, Synthesis.Item sourceItem);
    }
}
