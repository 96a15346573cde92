/*
 * A partial effect asset that declares one inspector-set flag, useItemUses, which defaults to
 * true.
 */
using CombatSystem.UI;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenuAttribute(menuName = "Combat/Actions/Effects/UseItemEffect")]
    public partial class UseItemEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField] private bool useItemUses = true;
    }
}
