using UnityEngine;
using System.Collections.Generic;
using Inventory;
using Inventory.UI;
using Library.UI;
using Synthesis;
using Synthesis.Recipes;

namespace CombatSystem.UI
{
	/// <summary>
	/// A class used for customizing in-combat item lists.
	/// </summary>
	public class CombatItemUI : MonoBehaviour
	{
		[SerializeField]
		RecipeRequirement itemMatchRequirement;
		List<GameObject> currentIngredientList = new List<GameObject>();
		List<Item> currentlyAvailableItems = new List<Item>();
		[SerializeField]
		Transform ingredientElementParent;
		[SerializeField]
		GameObject ingredientListElementPrefab;
		/// <summary>
		/// The requirement that every item in this UI will meet. 
		/// </summary>
		public RecipeRequirement ItemMatchRequirement
		{
			get
			{
				return itemMatchRequirement;
			}

			set
			{
				itemMatchRequirement = value;
			}
		}

		/// <summary>
		/// Populate a list with a series of items
		/// </summary>
		///<param name="items">The list of itmes to show in this UI</param>
		public void PopulateList(List<Item> items)
		{
			// Elements from the previous population are destroyed before rebuilding, so the list
			// shows only the given items.
			foreach (GameObject element in currentIngredientList) { Destroy(element); }
			currentIngredientList.Clear();
			foreach (Item item in items)
			{
				GameObject elementObject = Instantiate(ingredientListElementPrefab, ingredientElementParent);
				elementObject.GetComponent<InventoryItemElement>().Set(item, this.OnElementClick, InspectIngredient);
				currentIngredientList.Add(elementObject);
			}
		}

		[SerializeField]
		ItemDetailUI detailUI;

		/// <summary>
		/// View an item's details (used for the item information panel on the left
		/// </summary>
		/// <param name="item"></param>
		public void InspectIngredient(InventoryItemElement item)
		{
			detailUI.gameObject.SetActive(true);
			detailUI.SetUI(item.TargetInventoryItem);
		}
		System.Action OnUndo;

		System.Action<InventoryItemElement, System.Action> onClick;
		/// <summary>
		/// Internal functionality for a UI of items.
		/// </summary>
		/// <param name="OnUndo"></param>
		/// <param name="recipeRequirement"></param>
		/// <param name="onItemClick"></param>
		public void SetUI(System.Action OnUndo, System.Action<InventoryItemElement, System.Action> onItemClick, RecipeRequirement recipeRequirement)
		{
			onClick = onItemClick;
			// Each call adds OnUndo again, so calling SetUI more than once stacks escape handlers.
			this.gameObject.GetComponent<EscapeToBack>().OnEscape += OnUndo;

			List<Item> itemsInInventory = new List<Item>();

			// A null requirement keeps whichever requirement was already set, for example the
			// serialized one.
			if (recipeRequirement != null)
			{
				Debug.Log(recipeRequirement);
				ItemMatchRequirement = recipeRequirement;
			}

			itemsInInventory.AddRange(InventoryObject.Instance.ItemsInInventory);


			foreach (Item item in itemsInInventory)
			{
				// Matches are appended to currentlyAvailableItems, which IsEmpty also reads.
				// ItemMatchRequirement must be non-null here.
				if (ItemMatchRequirement.Matches(item))
				currentlyAvailableItems.Add(item);
			}
			PopulateList(currentlyAvailableItems);
			// The detail panel is reset and hidden until an element is inspected.
			detailUI.SetUI((Synthesis.Item)null);
			detailUI.gameObject.SetActive(false);
		}

		/// <summary>
		/// Whether no items are shown in this UI. 
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty()
		{
			if (currentlyAvailableItems.Count == 0)
				return true;
			else return false;
		}


		/// <summary>
		/// Reactivate is handed to the click handler so the receiver can show this list again after
		/// hiding it below.
		/// </summary>
		private void OnElementClick(InventoryItemElement item)
		{
			onClick.Invoke(item, Reactivate);
			gameObject.SetActive(false);
		}
		
		
		/// <summary>
		/// Show this UI again.
		/// </summary>
		public void Reactivate()
		{
			gameObject.SetActive(true);
		}
		
	}
	
	
}
