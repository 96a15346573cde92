/*
 * A set of stat flags: each value is its own bit, so several can be combined, and None is the
 * empty set.
 */
using System;

namespace Characters.Stats
{
    [Flags]
    public enum Stat
    {
        None = 0,
        attack = 1 << 0,
        defense = 1 << 1,
        speed = 1 << 2,
        health = 1 << 3,
        mana = 1 << 4,
        currentHealth = 1 << 5,
        currentMana = 1 << 6,
        missingHealth = 1 << 7,
        missingMana = 1 << 8,
        totalHealth = 1 << 9,
        totalMana = 1 << 10,
        itemQuality = 1 << 11
    }
}
