using System.Collections.Generic;

namespace Unlocks
{
    /// <summary>
    /// Progress flags by key; "default" is unlocked from the start
    /// </summary>
    public static class UnlockManager
    {
        private static HashSet<string> unlockedKeys = new HashSet<string> { "default" };

        public static void Unlock(string key)
        {
            unlockedKeys.Add(key);
        }

        public static bool Unlocked(string key)
        {
            return unlockedKeys.Contains(key);
        }
    }
}
