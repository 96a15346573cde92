/*
 * When something collides with this object and its rigidbody is tagged Player, this calls
 * LevelSwitch.GoToLevel with the set scene and hourChange.
 */
using UnityEngine;

namespace Overworld.UI
{
    public class ZoneChangeOnContact : MonoBehaviour
    {
        [SerializeField] private string scene;
        [SerializeField] private int hourChange;

        void OnCollisionEnter(Collision col)
        {
            // Checks the tag on the other object's attached rigidbody, not on the collider itself.
            if(col.rigidbody.tag.Equals("Player"))
            {
                LevelSwitch.GoToLevel(scene, hourChange);
            }
        }
    }
}
