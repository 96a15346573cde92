/*
 * Builds a randomised item from a table of weighted entries, with its settings and traits kept in
 * a ScriptableObject asset. MakeItem picks a result, sets its quality, trims its traits to three,
 * adds random traits, and then applies them. The result is picked either by a weighted roll or by
 * a tiered walk that may step up the list, and both ways skip entries above the current world
 * level. An entry can be an item, which is copied, or another table, which picks its own result.
 * Each table on the way adds its mandatory traits.
 */
using System.Collections.Generic;
using UnityEngine;
using LevelSelect.Difficulty;

namespace Inventory.DropTables
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Inventory/DropTables/DropTable")]
    public class DropTable : ScriptableObject
    {
        [System.Serializable]
        public class DropElement
        {
            /// <summary>
            /// Must be an item or another DropTable; EvaluateDrop logs an error and yields null for
            /// anything else.
            /// </summary>
            public Object Element;
            /// <summary>
            /// A relative weight for the weighted roll; the tiered walk does not use it.
            /// </summary>
            public float Chance;
            public int MinimumWorldLevel;
        }

        [SerializeField]
        private List<Synthesis.Item.MaterialType> materialTypes = new List<Synthesis.Item.MaterialType>();
        public List<Synthesis.Item.MaterialType> MaterialTypes { get => materialTypes; set => materialTypes = value; }

        [SerializeField]
        private List<Synthesis.Item.MaterialType2> materialType2s = new List<Synthesis.Item.MaterialType2>();

        public List<Synthesis.Item.MaterialType2> MaterialType2s { get => materialType2s; set => materialType2s = value; }

        [SerializeField]
        private TraitList mandatoryTraits;

        public TraitList MandatoryTraits { get => mandatoryTraits;  set => mandatoryTraits = value; }

        [SerializeField]
        private TraitList randomTraits;
        
        public TraitList RandomTraits { get => randomTraits; set => randomTraits = value; }

        [SerializeField]
        private List<DropElement> drops = new List<DropElement>();
        public List<DropElement> Drops { get => drops; set => drops = value; }

        [Tooltip("If checked, chooses result for this table with chance being based on general tiering up instead of probability variable")]
        [SerializeField]
        private bool tieredList;
        public bool TieredList { get => tieredList; set => tieredList = value; }

        public Synthesis.Item MakeItem()
        {
            Synthesis.Item item = GetResult();
            if (item == null)
            {
                Debug.LogError("Failed Item creation somewhere");
                return null;
            }

            // Order matters: traits are trimmed to at most three before random traits fill the
            // space left, which keeps that space from going negative.
            SetQuality(item);
            SetMandatoryTraits(item);
            AddRandomTraits(item);
            ApplyTraits(item);
            return item;
        }

        private Synthesis.Item GetResult()
        {
            Synthesis.Item item = null;

            if (TieredList)
            {
                item = GetTieredResult();
            }
            else
            {
                item = GetRandomResult();
            }

            if(item != null)
            {
                // Runs at each table level, so an item from a nested table also gets that table's
                // mandatory traits.
                AddMandatoryTraits(item);
            }

            return item;
        }

        private Synthesis.Item GetRandomResult()
        {
            Synthesis.Item item = null;
            // Only entries allowed at the current world level add to the total. Example: weights 2
            // and 3 give 5, and a roll of 3.5 leaves 1.5 after the first and -1.5 after the
            // second, so the second is picked.
            float chanceSum = 0;
            foreach(DropElement element in drops)
            {
                if(element.MinimumWorldLevel <= DifficultyHandler.WorldLevel)
                {
                    chanceSum += element.Chance;
                }
            }
            for (int i = 0; i < drops.Count; i++)
            {
                float result = Random.Range(0, chanceSum);
                foreach (DropElement element in drops)
                {
                    if(element.MinimumWorldLevel <= DifficultyHandler.WorldLevel)
                    {
                        result -= element.Chance;
                        if (result <= 0f)
                        {
                            item = EvaluateDrop(element);
                            break;
                        }
                    }
                }
            }
            return item;
        }

        private Synthesis.Item GetTieredResult()
        {
            int resultIndex = 0;
            // Starts at the first entry, used whatever its level, and steps to the next only while
            // that one is allowed at the world level; the list must hold at least one entry.
            while(resultIndex < drops.Count - 1 && drops[resultIndex + 1].MinimumWorldLevel <= DifficultyHandler.WorldLevel)
            {
                float chance = Random.Range(0f, 1f);
                // Each step up succeeds with chance 1 - 1/1.5^modifier: modifier 1 gives about
                // 0.33, 2 gives about 0.56, and 0 gives 0, so there is almost never a step up.
                float upgradeChance = 1 - 1 / Mathf.Pow(1.5f, DifficultyHandler.LootQualityModifier);
                if (chance > upgradeChance)
                {
                    break;
                }
                else resultIndex++;
            }

            return EvaluateDrop(drops[resultIndex]);
        }

        private Synthesis.Item EvaluateDrop(DropElement element)
        {
            Synthesis.Item item = element.Element as Synthesis.Item;
            DropTable dropTable = element.Element as DropTable;
            if (item != null)
            {
                // The asset is copied, so later quality and trait changes do not touch the shared
                // original.
                return CreateItem(item);
            }
            else if (dropTable != null)
            {
                // A nested table returns only its picked result with its own mandatory traits;
                // quality and trait limits are set once by the outer MakeItem.
                return dropTable.GetResult();
            }
            else Debug.LogError("Neither item nor table");
            return null;
        }

        private Synthesis.Item CreateItem(Synthesis.Item targetItem)
        {
            return Object.Instantiate(targetItem);
        }

        private void SetQuality(Synthesis.Item targetItem)
        {
            float lootMod = DifficultyHandler.LootQualityModifier;
            // Quality is 10 times the loot modifier times a random 1 to 2, rounded; example:
            // modifier 1.5 and roll 1.2 give 18.
            float quality = 10;
            quality *= lootMod;
            quality *= Random.Range(1f, 2f);
            targetItem.Quality = Mathf.RoundToInt(quality);
        }

        private void AddMandatoryTraits(Synthesis.Item targetItem)
        {
            if (mandatoryTraits != null)
            {
                targetItem.Traits.AddRange(mandatoryTraits.GetAllTraits());
            }
        }

        private void SetMandatoryTraits(Synthesis.Item targetItem)
        {
            // Removes traits at random until at most three remain, so even mandatory ones can be
            // dropped.
            while (targetItem.Traits.Count > 3)
            {
                targetItem.Traits.RemoveAt(Random.Range(0, targetItem.Traits.Count));
            }
        }

        private void AddRandomTraits(Synthesis.Item targetItem)
        {
            if(randomTraits == null)
            {
                return;
            }

            // Free space left under the three-trait limit.
            int traitCount = 3 - targetItem.Traits.Count;

            int index = 0;
            // Counts coin flips that each pass with chance above one half, stopping at the first
            // failure or at the free space: none with chance 1/2, one with chance 1/4, and so on.
            for (; index < traitCount; index++)
            {
                if (!(Random.Range(0f, 1f) > .5f))
                {
                    break;
                }
            }
            Debug.Log(index);
            List<Synthesis.Traits.Trait> traits = randomTraits.GetTraits(index);
            foreach (Synthesis.Traits.Trait trait in traits)
            {
                bool hasTrait = false;
                foreach (Synthesis.Traits.Trait itemTrait in targetItem.Traits)
                {
                    // Traits the item already has are skipped, so fewer than the asked count may
                    // be added.
                    if (trait == itemTrait)
                    {
                        hasTrait = true;
                    }
                }
                if (!hasTrait)
                {
                    targetItem.Traits.Add(trait);
                }
            }
        }

        private void ApplyTraits(Synthesis.Item item)
        {
            item.ApplyTraits();
        }
    }
}
