/*
 * Keeps a weighted table of trait entries, each entry holding either a Trait or another TraitList,
 * and draws traits from it. GetAllTraits flattens the whole table, walking nested lists
 * recursively. GetTraits draws in one of two modes, chosen by the tieredList flag: tiered mode
 * climbs the entry order by chance, and random mode makes weighted picks. Both modes turn a chosen
 * entry into a trait through EvaluateElement, which draws a single trait from a nested list using
 * that list's own mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Synthesis.Traits;
using Library.Localization;
using Library.ScriptStructure;
using LevelSelect.Difficulty;
using Log = Utility.Log;

namespace Inventory
{
    [CreateAssetMenu(menuName = "Inventory/TraitList")]
    [System.Serializable]
    public class TraitList : ScriptableObject
    {

        /// <summary>
        /// Tiered mode walks this list from index 0 upward. It stops before the first following
        /// entry whose MinimumWorldLevel is above the current world level, so the position of each
        /// entry in the list matters.
        /// </summary>
        [SerializeField] private List<TraitListElement> elements = new List<TraitListElement>();
        [SerializeField] [Tooltip("If checked, chooses result for this table with chance being based on general tiering up instead of probability variable")] private bool tieredList;

        [System.Serializable]
        private class TraitListElement
        {
            /// <summary>
            /// EvaluateElement accepts only a Trait or a TraitList here. Any other object makes it
            /// log an error and return null.
            /// </summary>
            public Object Item;
            public int MinimumWorldLevel;
            /// <summary>
            /// Random mode is the only one that reads this value. It acts as a weight relative to
            /// the sum of all the entries' weights.
            /// </summary>
            public float Probability = 1;
        }

        /// <summary>
        /// Traits are gathered depth-first in entry order, and duplicates are kept. A nested list's
        /// traits are appended where that list sits in the table.
        /// </summary>
        public List<Trait> GetAllTraits()
        {
            List<Trait> traits = new List<Trait>();
            Debug.Log(name);
            foreach (TraitListElement element in elements)
            {
                Trait trait = element.Item as Trait;
                TraitList list = element.Item as TraitList;
                if (trait)
                {
                    traits.Add(trait);
                }
                if (list)
                {
                    traits.AddRange(
                        list.GetAllTraits()
                        );
                }
            }
            return traits;
        }

        public List<Trait> GetTraits(int traitCount)
        {
            if(tieredList)
            {
                return GetTraitsTiered(traitCount);
            }
            else
            {
                return GetTraitsRandom(traitCount);
            }
        }

        public List<Trait> GetTraitsTiered(int traitCount)
        {
            List<Trait> resultTraits = new List<Trait>();
            // Each draw starts again from index 0 and is independent of the others, so tiered mode
            // can return the same trait more than once.
            for (int i = 0; i < traitCount; i++)
            {
                int elementIndex = 0;
                // A step upward is tried only when the next entry is unlocked for the current
                // world level, and each step succeeds with the same chance. For example,
                // LootQualityModifier 1 gives 1 - 1/1.5 ≈ 0.33, and 2 gives 1 - 1/2.25 ≈ 0.56. At
                // 0 the chance is 0, so any roll above 0 stays at index 0. With no elements,
                // elements[0] throws.
                while (elementIndex < elements.Count - 1 && elements[elementIndex + 1].MinimumWorldLevel <= DifficultyHandler.WorldLevel)
                {
                    float randomFromZeroToOne = Random.Range(0f, 1f);
                    float upgradeChance = 1 - (1 / Mathf.Pow(1.5f, DifficultyHandler.LootQualityModifier));
                    if (randomFromZeroToOne > upgradeChance)
                    {
                        break;
                    }
                    elementIndex++;
                }
                resultTraits.Add(EvaluateElement(elements[elementIndex]));
            }
            return resultTraits;
        }

        public List<Trait> GetTraitsRandom(int traitCount)
        {
            float totalProbability = 0;
            foreach (TraitListElement element in elements)
            {
                totalProbability += element.Probability;
            }

            List<Trait> resultTraits = new List<Trait>();
            for (int i = 0; i < traitCount; i++)
            {
                // This is a cumulative-weight pick. With weights 1 and 3 (total 4), a roll of 2.5
                // becomes 1.5 after the first entry and -1.5 after the second, so the second entry
                // is chosen.
                float randomVal = Random.Range(0, totalProbability);
                foreach (TraitListElement element in elements)
                {
                    randomVal -= element.Probability;
                    if (randomVal <= 0)
                    {
                        Trait result = EvaluateElement(element);
                        // A duplicate is not re-rolled. That draw is simply lost, so the result
                        // can hold fewer than traitCount traits.
                        if (!resultTraits.Contains(result))
                        {
                            resultTraits.Add(result);
                        }
                        else
                        {
                            break;
                        }
                        break;
                    }
                }
            }

            return resultTraits;
        }


        private Trait EvaluateElement(TraitListElement element)
        {
            Trait trait = element.Item as Trait;
            TraitList list = element.Item as TraitList;
            if (trait != null)
            {
                return trait;
            }
            if (list != null)
            {
                // The nested list draws in its own tiered or random mode. A nested random list
                // that returns an empty list makes this index throw.
                return list.GetTraits(1)[0];
            }
            Debug.LogError("Bad trait result");
            return null;
        }
    }
}
