/*
 * Holds a list of zone events and puts them in order of descending priority in Awake. RunEvents
 * runs each event whose IsReady passes for this handler's trigger key, without a callback. When
 * runOnStart is set, this happens right in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Overworld.OnZoneEnterEvents
{
    public class GameEventHandler : MonoBehaviour
    {
        [SerializeField, FormerlySerializedAs("zoneName")] string triggerKey;

        [SerializeField] List<ZoneEvent> zoneEvents = new List<ZoneEvent>();

        [SerializeField] bool runOnStart;

        void Awake()
        {
            // Sort uses ZoneEvent.CompareTo, which orders by ascending priority, and Reverse then
            // puts the highest priority first. List.Sort is not stable, so the order of events
            // with equal priority is not fixed.
            zoneEvents.Sort();
            zoneEvents.Reverse();
            if(runOnStart)
            {
                RunEvents();
            }
        }

        public void RunEvents()
        {
            foreach(ZoneEvent ev in zoneEvents)
            {
                // Readiness is checked just before each event runs. Keys unlocked by an earlier,
                // higher-priority event can therefore enable or block later events in the same
                // pass.
                if(ev.IsReady(triggerKey))
                {
                    ev.Run(null);
                }
            }
        }

    }
}
