/*
 * A zone event that spawns a cutscene prefab and gives its DialogUI the dialog screens from a copy
 * of the cutscene asset. The base behaviour (setting keys and calling back) waits until the
 * DialogUI calls Finish. If the prefab has a TutorialElement, the event's ignore keys are added to
 * its IgnoreIds.
 */
using System.Collections.Generic;
using UnityEngine;
using Dialog;
using System;
using Unlocks;
using Unlocks.Tutorials;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/CutsceneOnZoneEvent")]
    public class CutsceneOnZoneEvent : ZoneEvent
    {
        [SerializeField] Cutscene cutscene;

        [SerializeField] GameObject cutscenePrefab;
        private GameObject instance;

        /// <summary>
        /// Kept in a field because the callback is needed after the cutscene ends, not during Run.
        /// </summary>
        private Action OnFinishedCallback;
        public override void Run(Action OnFinishedCallback)
        {
            this.OnFinishedCallback = OnFinishedCallback;
            instance = Instantiate(cutscenePrefab);
            // Instantiate on the ScriptableObject makes a runtime clone, so changes made while
            // playing do not touch the asset.
            instance.GetComponent<DialogUI>().SetUI(Instantiate(cutscene).DialogScreens,Finish);
            TutorialElement element = instance.GetComponent<TutorialElement>();
            if(element != null)
            {
                element.IgnoreIds.AddRange(ignoreKeys);
            }
        }

        void Finish()
        {
            base.Run(OnFinishedCallback);
        }
    }
}
