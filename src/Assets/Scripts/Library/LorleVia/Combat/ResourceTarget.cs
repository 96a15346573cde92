/*
 * Flags: Health | Mana, value 3, selects both resources.
 */
using System;

namespace CombatSystem
{
    [Flags]
    public enum ResourceTarget
    {
        Health = 1 << 0,
        Mana = 1 << 1
    }
}
