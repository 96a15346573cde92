using UnityEngine;
using UnityEngine.UI;



namespace CombatSystem.UI
{
	/// <summary>
	/// Creates damage text over an entity
	/// </summary>
	public class FloatingCombatText : MonoBehaviour
	{
		[SerializeField]
		Text primaryText;
		[SerializeField]
		Text secondaryText1;
		[SerializeField]
		Text secondaryText2;
		[SerializeField]
		Text secondaryText3;
		[SerializeField]
		Text secondaryText4;
		[SerializeField]
		Image image;

	  
		/// <summary>
		/// Set the text, its primary color, and an optional sprite.
		/// </summary>
		public void SetText(string text, Color primaryColor, Sprite sprite)
		{
			
			primaryText.color = primaryColor;
			primaryText.text = text;
			secondaryText1.text = text;
			secondaryText2.text = text;
			secondaryText3.text = text;
			secondaryText4.text = text;

			// A null sprite leaves the image as it is on the prefab.
			if (sprite != null)
			{
				image.enabled = true;
				image.sprite = sprite;
			}
		}
		
		
	}
	
	
}
