/*
 * Four single-bit flags that combine, such as Red | Blue.
 */
using System;

namespace CombatSystem
{
    [Flags]
    public enum Synergy
    {
        Red = 1 << 0,
        Blue = 1 << 1,
        Yellow = 1 << 2,
        Purple = 1 << 3
    }
}
