/*
 * Holds references to a command menu's four buttons, face image and name text, filled by
 * serialization and handed out through get-only properties; it has no behaviour of its own, so
 * other code attaches click handlers and sets the icon and name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
	/// <summary>
	/// The command menu shown on a player unit's turn
	/// </summary>
	public class PlayerCombatUI : MonoBehaviour
	{
		[SerializeField]
		private Button attackButton;
		[SerializeField]
		private Button skillsButton;
		[SerializeField]
		private Button itemsButton;
		[SerializeField]
		private Button runButton;
		[SerializeField]
		private Image faceIcon;
		[SerializeField]
		private Text nameField;

		public Button AttackButton { get => attackButton; }
		public Button SkillsButton { get => skillsButton; }
		public Button ItemsButton { get => itemsButton; }
		public Button RunButton { get => runButton; }
		public Image FaceIcon { get => faceIcon; }
		public Text NameField { get => nameField; }
	}
}
