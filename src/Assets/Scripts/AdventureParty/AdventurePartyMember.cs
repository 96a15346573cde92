/*
 * A ScriptableObject asset for one party member: whether they are unlocked, the Character they
 * wrap, their friendship level and face icon, crafting abilities tied to a required friendship
 * level, and a list of gathering boosts. GetModifiedDropCount is the only logic. It scales a drop
 * count by every boost that matches the given material types, and each match also applies an extra
 * factor that grows with FriendshipLevel.
 */
using System.Collections.Generic;
using Characters;
using Synthesis.Recipes.CraftingAbilities;
using UnityEngine;

namespace AdventureParty
{
    [CreateAssetMenu(menuName = "AdventureParty/AdventurePartyMember")]
    public class AdventurePartyMember : ScriptableObject
    {
        [SerializeField]
        private bool unlocked;

        [SerializeField]
        private Character character;

        [SerializeField]
        List<GatheringBoost> gatheringBoosts = new List<GatheringBoost>();

        [System.Serializable]
        class GatheringBoost
        {
            [SerializeField]
            private Synthesis.Item.MaterialType materialType;

            [SerializeField]
            private Synthesis.Item.MaterialType2 materialType2;

            [SerializeField]
            private float multiplier;

            [SerializeField]
            private float friendshipMultiplier;

            public Synthesis.Item.MaterialType MaterialType { get => materialType; set => materialType = value; }
            public Synthesis.Item.MaterialType2 MaterialType2 { get => materialType2; set => materialType2 = value; }
            public float Multiplier { get => multiplier; set => multiplier = value; }
            public float FriendshipMultiplier { get => friendshipMultiplier; set => friendshipMultiplier = value; }
        }

        public bool Unlocked { get => unlocked; set => unlocked = value; }
        public Character Character { get => character; set => character = value; }
        /// <summary>
        /// Both lists must be non-null because Contains is called on them. With no boosts, or no
        /// matching boosts, the original count comes back unchanged. Matching boosts compound
        /// multiplicatively. For example, original 3, Multiplier 2, FriendshipMultiplier 0.1 and
        /// FriendshipLevel 2 give 3*2 = 6, then 6*1.2 = 7.2, which the int cast truncates to 7.
        /// </summary>
        public int GetModifiedDropCount(int originalDropCount, List<Synthesis.Item.MaterialType> materialTypes, List<Synthesis.Item.MaterialType2> materialType2s)
        {
            float modifiedDropCount = originalDropCount;
            foreach (var boost in gatheringBoosts)
            {
                if (materialTypes.Contains(boost.MaterialType) || materialType2s.Contains(boost.MaterialType2))
                {
                    modifiedDropCount *= boost.Multiplier;
                    // The friendship factor is 1 plus FriendshipMultiplier times the level, so
                    // level 0 leaves the count untouched.
                    modifiedDropCount *= (1f + boost.FriendshipMultiplier * this.FriendshipLevel);
                }
            }
            return (int)modifiedDropCount;
        }

        [SerializeField]
        private int friendshipLevel;

        [SerializeField]
        private Sprite faceIcon;

        [SerializeField]
        private List<CraftingAbilityUnlock> abilities;

        public int FriendshipLevel { get => friendshipLevel; set => friendshipLevel = value; }
        public Sprite FaceIcon { get => faceIcon; set => faceIcon = value; }
        public List<CraftingAbilityUnlock> AbilityUnlocks { get => abilities; set => abilities = value; }

        [System.Serializable]
        public class CraftingAbilityUnlock
        {
            public CraftingAbility ability;
            public int requiredFriendshipLevel;
        }
    }
}
