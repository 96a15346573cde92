using UnityEngine;



namespace CombatSystem.UI
{
	/// <summary>
	/// Makes floating text objects
	/// </summary>
    public class FloatingCombatTextMaker : MonoBehaviour
    {
		[SerializeField]
		GameObject prefab;
		/// <summary>
		/// Make text.
		/// </summary>
		/// <param name="Position">Where to put the text</param>
		/// <param name="text">THe text to show (as "damage")</param>
		/// <param name="primaryColor">THe color of the text when spawning</param>
		/// <param name="sprite">The sprite to display</param>
		public void MakeText(Vector3 Position, string text, Color primaryColor, Sprite sprite = null)
		{
			// Spawns a text prefab at the position and points it along the combat camera's view.
			FloatingCombatText floatingText = Instantiate(prefab, Position, transform.rotation).GetComponent<FloatingCombatText>();
			
			
			floatingText.SetText(text, primaryColor, sprite);
			// Aligning with the camera's forward keeps the text facing the camera.
			floatingText.transform.forward = CombatCamera.Instance.GetComponent<Camera>().transform.forward;
			
		}
		public static FloatingCombatTextMaker Instance;

      /// <summary>
      /// Instance is assigned in Start, not Awake, so it is null until this object's first Start.
      /// The object survives scene loads.
      /// </summary>
      private void Start()
		{
			DontDestroyOnLoad(this.gameObject);
			Instance = this;
		}
      

	}
	
	
}
