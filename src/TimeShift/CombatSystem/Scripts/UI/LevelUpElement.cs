using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
	/// <summary>
	/// A element to describe and animate changes between a previous attribute and a new attribute.
	/// </summary>
	public class LevelUpElement : MonoBehaviour
	{
		[SerializeField]
		float timeToComplete;
		[SerializeField]
		Text statValueField;
		[SerializeField]
		Text differenceField;

		/// <summary>
		/// SetUI does not reset timer, so a reused element does not replay the animation.
		/// </summary>
		float timer = 0;

		/// <summary>
		/// Placeholder values shown until SetUI is called.
		/// </summary>
		int oldValue = 10;
		int newValue = 15;
		/// <summary>
		/// Pass in the old and the new value.
		/// </summary>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		public void SetUI(int oldValue, int newValue)
		{
			this.oldValue = oldValue;
			this.newValue = newValue;
			
		}

		private void Update()
		{
			
			timer += Time.deltaTime;
			
			// Lerp clamps the fraction to 0..1, so values hold once timeToComplete passes. For 10
			// to 15 at the halfway point, the field shows 12 (12.5 truncated) and the difference
			// shows "2+".
			statValueField.text = ((int)Mathf.Lerp(oldValue, newValue, timer / timeToComplete)).ToString();
			differenceField.text = ((int)Mathf.Lerp(newValue - oldValue, 0, timer / timeToComplete)).ToString();
			differenceField.text += '+';

			differenceField.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, timer / timeToComplete);
		}
	}
	
	
}
