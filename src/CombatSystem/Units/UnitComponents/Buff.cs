/*
 * Serializable description of a buff or debuff: display keys and icon, cleanse and purge flags,
 * whether it is a stance, how a repeat application merges, and a duration counted in turns,
 * attacks or received attacks. Apply routes the buff into the target's BuffManager under its name
 * key. Tick counts down and raises OnBuffEnd at zero. Subclasses override the virtual hooks to act
 * on add, removal and merge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Library.Localization;

namespace CombatSystem.Units.UnitComponents
{
    [Serializable]
    public class Buff : ICloneable
    {
        [SerializeField]
        private bool hidden;
        [SerializeField]
        private string buffNameKey = "";
        [SerializeField]
        private string buffDescriptionKey = "";
        [SerializeField]
        private Sprite icon;
        [SerializeField]
        private bool purgeable;
        [SerializeField]
        private bool cleanseable;

        [SerializeField]
        private bool stance;
        [SerializeField]
        private MergeType buffMergeType;
        /// <summary>
        /// Not serialized, so end handlers are attached at runtime and are not stored with the buff
        /// data.
        /// </summary>
        private Action<GameObject> onBuffEnd;
        [SerializeField]
        private int duration;
        [SerializeField]
        private BuffDurationType durationType;

        public bool Hidden
        {
            get
            {
                return hidden;
            }

            set
            {
                hidden = value;
            }
        }

        public Sprite Icon
        {
            get
            {
                return icon;
            }

            set
            {
                icon = value;
            }
        }

        public bool Purgeable
        {
            get
            {
                return purgeable;
            }

            set
            {
                purgeable = value;
            }
        }

        public bool Cleanseable
        {
            get
            {
                return cleanseable;
            }

            set
            {
                cleanseable = value;
            }
        }

        public string BuffNameKey
        {
            get
            {
                return buffNameKey;
            }

            set
            {
                buffNameKey = value;
            }
        }

        public bool Stance
        {
            get
            {
                return stance;
            }

            set
            {
                stance = value;
            }
        }

        public virtual string BuffDescription
        {
            get
            {
                return GlobalLocalize.Localize(BuffDescriptionKey);
            }
        }

        public string BuffDescriptionKey
        {
            get
            {
                return buffDescriptionKey;
            }

            set
            {
                buffDescriptionKey = value;
            }
        }

        public MergeType BuffMergeType
        {
            get
            {
                return buffMergeType;
            }

            set
            {
                buffMergeType = value;
            }
        }

        public Action<GameObject> OnBuffEnd
        {
            get
            {
                return onBuffEnd;
            }

            set
            {
                onBuffEnd = value;
            }
        }

        public int Duration
        {
            get
            {
                return duration;
            }

            set
            {
                duration = value;
            }
        }

        public BuffDurationType DurationType
        {
            get
            {
                return durationType;
            }

            set
            {
                durationType = value;
            }
        }

        public enum BuffDurationType
        {
            None,
            Turn,
            Attack,
            AttackReceive,
            Stance
        }
        /// <summary>
        /// The values are powers of two, so they can be combined and tested as flags, as Merge
        /// does.
        /// </summary>
        public enum MergeType
        {
            Ignore = 1,
            Refresh = 2,
            Stack = 4,
            TakeHighest = 8,
            TakeLowest = 16
        }

        /// <summary>
        /// Ends only on an exact zero. Duration 2 ticks to 1 and returns false, then to 0, fires
        /// OnBuffEnd and returns true. A Duration of 0 ticks to -1 and never ends this way.
        /// </summary>
        public bool Tick(GameObject target)
        {
            Duration--;
            if (Duration == 0)
            {
                OnBuffEnd?.Invoke(target);
            }

            return Duration == 0;
        }

        public virtual void Apply(GameObject source, GameObject target)
        {
            // Stances go through AddStance so the manager can track the active one. Both paths key
            // the buff by BuffNameKey, so a later buff with the same key merges into the first.
            if (Stance)
            {
                target.GetComponent<BuffManager>().AddStance(BuffNameKey, this);
            }
            else
            {
                target.GetComponent<BuffManager>().Add(BuffNameKey, this);
            }
        }
        public virtual void Add(GameObject target)
        {
        }
        /// <summary>
        /// Unsubscribes itself, so a Remove hooked onto OnBuffEnd runs once per subscription.
        /// </summary>
        public virtual void Remove(GameObject target)
        {
            OnBuffEnd -= Remove;
        }
        public virtual void Merge(Buff newBuff, GameObject target)
        {
            // Refresh and Stack both reset Duration to the incoming buff's duration; Ignore,
            // TakeHighest and TakeLowest leave this base buff unchanged.
            if ((BuffMergeType & (MergeType.Refresh | MergeType.Stack)) != 0)
            {
                Duration = newBuff.duration;
            }
        }

        public object Clone()
        {
            // This is a shallow copy: the icon and the OnBuffEnd delegate are shared references.
            // Delegates are immutable, though, so adding handlers to the clone leaves the
            // original's list as it was.
            return MemberwiseClone();
        }
    }
}
