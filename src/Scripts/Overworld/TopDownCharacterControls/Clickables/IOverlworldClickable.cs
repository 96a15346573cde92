using System;
using UnityEngine;

namespace Overworld.TopDownCharacterControls.Clickables
{
    public interface IOverlworldClickable
    {
        /// <summary>
        /// The player clicked this object: returns true if a menu opened; onDone is invoked when the interaction ends
        /// </summary>
        bool Click(GameObject player, Action onDone);
    }
}
