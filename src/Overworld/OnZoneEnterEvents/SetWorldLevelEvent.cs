/*
 * A zone event that sets the static DifficultyHandler.WorldLevel, which chooses the world
 * difficulty modifier used from then on, and then runs the base behaviour.
 */
using LevelSelect.Difficulty;
using UnityEngine;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/SetWorldLevelEvent")]
    public class SetWorldLevelEvent : ZoneEvent
    {
        
        [SerializeField] private int worldLevel;

        public override void Run(System.Action OnFinishedCallback)
        {
            DifficultyHandler.WorldLevel = worldLevel;
            base.Run(OnFinishedCallback);
        }
    }
}
