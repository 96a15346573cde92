/*
 * Inspector-set display data for a unit action: a name key, a description key and an icon, all
 * read-only from code and returned by IUnitAction.GetInfo.
 */
using System;
using UnityEngine;

namespace CombatSystem.Units
{
    /// <summary>
    /// Serializable, so it is edited inline inside whatever holds it.
    /// </summary>
    [Serializable]
    public class UnitActionInfo
    {
        [SerializeField]
        private string nameKey;
        [SerializeField]
        private string descriptionKey;
        [SerializeField]
        private Sprite icon;

        public string NameKey
        {
            get
            {
                return nameKey;
            }
        }

        public string DescriptionKey
        {
            get
            {
                return descriptionKey;
            }
        }

        public Sprite Icon
        {
            get
            {
                return icon;
            }
        }
    }
}
