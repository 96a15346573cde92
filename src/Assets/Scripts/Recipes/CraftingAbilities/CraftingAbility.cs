/*
 * Base ScriptableObject for crafting abilities that holds four colour costs, localisation keys and
 * display colours. It checks whether an item has enough of each colour and deducts them when
 * applied. Subclasses override ApplyCraftingAbility, mostly calling this base first so the costs
 * are paid before their own effect, and may override UndoCraftingAbility to revert side effects.
 */
using UnityEngine;
using Stats;
using Synthesis.Recipes.UI;

namespace Synthesis.Recipes.CraftingAbilities
{
    public class CraftingAbility : ScriptableObject
    {
        [SerializeField] int redCost;
        public int RedCost
        {
            get { return redCost; }
            set { redCost = value; }
        }

        [SerializeField] int blueCost;
        public int BlueCost
        {
            get { return blueCost; }
            set { blueCost = value; }
        }

        [SerializeField] int yellowCost;
        public int YellowCost
        {
            get { return yellowCost; }
            set { yellowCost = value; }
        }

        [SerializeField] int purpleCost;
        public int PurpleCost
        {
            get { return purpleCost; }
            set { purpleCost = value; }
        }

        [SerializeField] string nameKey;
        public string NameKey
        {
            get { return nameKey; }
            set { nameKey = value; }
        }

        [SerializeField] string descriptionKey;
        public string DescriptionKey
        {
            get { return descriptionKey; }
            set { descriptionKey = value; }
        }

        [SerializeField] string costText;
        public string CostText
        {
            get { return costText; }
            set { costText = value; }
        }

        [SerializeField] Color costColor = Color.black;
        public Color CostColor
        {
            get { return costColor; }
            set { costColor = value; }
        }

        /// <summary>
        /// White means no ring: CraftingAbilityElement hides its inner image for this value and
        /// tints the ring image for any other colour.
        /// </summary>
        [SerializeField] Color ringColor = Color.white;
        public Color RingColor
        {
            get { return ringColor; }
            set { ringColor = value; }
        }

        /// <summary>
        /// Returns false when any colour amount is below its nonzero cost; a zero cost never
        /// blocks, e.g. RedCost 2 with RedAmount 1 fails, while BlueCost 0 passes even if
        /// BlueAmount is negative.
        /// </summary>
        public virtual bool CheckCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            if (item.RedAmount < RedCost && RedCost != 0) return false;
            if (item.BlueAmount < BlueCost && BlueCost != 0) return false;
            if (item.YellowAmount < YellowCost && YellowCost != 0) return false;
            if (item.PurpleAmount < PurpleCost && PurpleCost != 0) return false;
            return true;
        }

        /// <summary>
        /// Subtracts all four costs with no lower bound on the results.
        /// </summary>
        public virtual void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            item.RedAmount -= RedCost;
            item.BlueAmount -= BlueCost;
            item.YellowAmount -= YellowCost;
            item.PurpleAmount -= PurpleCost;
        }

        /// <summary>
        /// Does nothing here; subclasses whose effects go beyond colour amounts override it.
        /// </summary>
        public virtual void UndoCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {

        }
    }
}
