/*
 * Keeps one CombatCamera reachable through the static Instance. The first to awake registers
 * itself, later ones destroy their whole GameObject, and destroying the registered one clears the
 * slot.
 */
using UnityEngine;

namespace CombatSystem
{
    public class CombatCamera : MonoBehaviour
    {
        private static CombatCamera instance;
        public static CombatCamera Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        void Awake()
        {
            if (Instance != null)
            {
                Destroy(this.gameObject);
                return;
            }

            Instance = this;
        }

        void OnDestroy()
        {
            // Skipped for duplicates, so their destruction leaves the registered camera in place.
            if (this == Instance)
            {
                Instance = null;
            }
        }
    }
}
