/*
 * An asset base class for events started by a trigger key. IsReady asks that every unlock key is
 * unlocked, that no ignore key is unlocked, and that the zone matches. Run unlocks keysToSet and
 * then invokes the callback. Subclasses do their own work and then call base.Run. Priority gives
 * the ordering GameEventHandler uses.
 */
using System.Collections.Generic;
using UnityEngine;
using Unlocks;
using System;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/ZoneEvent")]
    public class ZoneEvent : ScriptableObject, IComparable<ZoneEvent>
    {
        [SerializeField] private List<string> zoneNames;
        [SerializeField] private List<string> unlockKeys;
        [SerializeField] protected List<string> ignoreKeys;
        [SerializeField] private List<string> keysToSet;
        [SerializeField] private int priority;

        public virtual bool IsReady(string zoneName)
        {
            // The &= loops do not stop early, so every key is looked up. Empty lists leave this
            // true.
            bool shouldRun = true;
            foreach(string key in unlockKeys)
            {
                shouldRun &= UnlockManager.Unlocked(key);
            }
            foreach(string key in ignoreKeys)
            {
                shouldRun &= !UnlockManager.Unlocked(key);
            }
            // An empty zoneNames list matches any key. For example, ["Forest"] with "Town" gives
            // false.
            return shouldRun && (zoneNames.Count == 0 || zoneNames.Contains(zoneName));
        }

        public virtual void Run(Action OnFinishedCallback)
        {
            foreach(string key in keysToSet)
            {
                Debug.Log(key);
                UnlockManager.Unlock(key);
            }
            // The callback may be null; GameEventHandler always passes null.
            OnFinishedCallback?.Invoke();
        }

        public static bool operator >(ZoneEvent lhs, ZoneEvent rhs) => lhs.priority > rhs.priority;
        public static bool operator <(ZoneEvent lhs, ZoneEvent rhs) => lhs.priority < rhs.priority;
        /// <summary>
        /// A null event sorts before any real event. Equal priorities compare as 0.
        /// </summary>
        public int CompareTo(ZoneEvent other)
        {
            if(other == null)
            {
                return 1;
            }
            if(this > other)
            {
                return 1;
            }
            else if(this < other)
            {
                return -1;
            }
            return 0;
        }
    }
}
