using System.Collections.Generic;
using CombatSystem.UI;
using Synthesis;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// A scriptable object that is an action effect, can be executed by the ActionEffectExecutor, and is implemented into skills
    /// </summary>
    public class ActionEffectScriptableObject : ScriptableObject
    {
        /// <summary>
        /// a function to run first to modify a skill button appropriately before its click adder is added to the UI, currently only used to modify
        /// single or multitarget, and should probably be changed to a proper traget selector system
        /// </summary>
        public virtual void ModifyButton(PlayerSkillUIElement element) { }

        /// <summary>
        /// a function to get all of the sub effects of this effect. For most, this is just itself, but for some groups of effects, this gets all the subeffects
        /// </summary>
        public virtual List<IActionEffect> GetAllSubEffects()
        {
            // Default for single effects: a one-element list holding this object cast to
            // IActionEffect. If a subclass does not implement IActionEffect, that element is null.
            // Group effects override this.
            List<IActionEffect> effects = new List<IActionEffect>();
            effects.Add(this as IActionEffect);
            return effects;
        }
    }
}
