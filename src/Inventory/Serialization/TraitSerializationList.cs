/*
 * A list asset that holds traits and other lists of the same kind, so it forms a tree. GetTraits
 * flattens the tree depth-first and can sort the result by serialization id. GetTraitFromIndex
 * searches the tree for the trait with a given id. ResetTraitIDs sets every trait's id in the tree
 * to -1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Synthesis.Traits;

namespace Inventory.Serialization
{
    [CreateAssetMenu(menuName = "Inventory/Serialization/TraitSerializationList")]
    public class TraitSerializationList : ScriptableObject
    {
        [FormerlySerializedAs("traitLists")]
        [SerializeField]
        private List<ScriptableObject> traits;

        public int ListCount
        {
            // Counts direct entries, and a nested list counts as one.
            get { return traits.Count; }
        }

        public List<Trait> GetTraits(bool sorted = false)
        {
            // This local list hides the field, so the field is read through this.traits.
            List<Trait> traits = new List<Trait>();

            foreach(ScriptableObject obj in this.traits)
            {
                Trait trait = obj as Trait;
                TraitSerializationList list = obj as TraitSerializationList;
                
                if(trait != null)
                {
                    traits.Add(trait);
                }
                else if(list != null)
                {
                    // Nested lists are flattened without sorting; a sorted top-level call sorts
                    // the whole combined list.
                    traits.AddRange(list.GetTraits());
                }
            }

            if (sorted)
            {
                traits.Sort((Trait r1, Trait r2) => { return r1.SerializationId.CompareTo(r2.SerializationId); });
            }

            return traits;
        }

        public void SetTraitIDs()
        {
            Debug.LogError("Editor Only");
        }

        public void ResetTraitIDs()
        {
            List<Trait> traits = GetTraits(true);
            for (int i = 0; i < traits.Count; i++)
            {
                traits[i].SerializationId = -1;
            }
        }

        public Trait GetTraitFromIndex(int traitIndex)
        {
            // An id of -1 marks a trait with no assigned id, so it is rejected before searching.
            if (traitIndex == -1)
            {
                Debug.LogError("Unknown Trait loaded");
                return null;
            }
            foreach (ScriptableObject sObj in traits)
            {
                TraitSerializationList traitList = sObj as TraitSerializationList;
                Trait trait = sObj as Trait;

                // Returns the first match found depth-first, in list order, even if later entries
                // share the id.
                if (trait != null && traitIndex == trait.SerializationId)
                {
                    return trait;
                }
                if (traitList != null)
                {
                    Trait foundTrait = traitList.GetTraitFromIndex(traitIndex);
                    if(foundTrait != null)
                    {
                        return foundTrait;
                    }
                }
            }
            return null;
        }
    } 
}
