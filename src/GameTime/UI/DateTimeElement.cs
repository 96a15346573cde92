/*
 * Shows the shared game clock on optional UI elements, and any element left unassigned is skipped.
 * Update runs every frame and rereads the clock, and Awake calls it once so values show before the
 * first frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameTime.UI
{
    public class DateTimeElement : MonoBehaviour
    {
        [SerializeField]
        private RectTransform hourRotationElement;
        [SerializeField]
        private Text hourField;
        [SerializeField]
        private Text dayField;
        [SerializeField]
        private Text monthField;
        [SerializeField]
        private Text yearField;
        [SerializeField]
        private Text dmyField;

        void Awake()
        {
            Update();
        }

        void Update()
        {
            if(hourRotationElement != null)
            {
                // Integer math, one full turn per 24 hours; example: hour 6 gives 360*6/24 = 90
                // degrees.
                hourRotationElement.transform.rotation = Quaternion.Euler(0, 0, 360 * GameTimeHandler.CurrentDateTime.Hours / 24);
            }

            if(hourField != null)
            {
                hourField.text = GameTimeHandler.CurrentDateTime.Hours.ToString();
            }

            if (dayField != null)
            {
                // Days, months and years are stored counting from 0, so one is added to show them
                // counting from 1.
                dayField.text = (GameTimeHandler.CurrentDateTime.Days + 1).ToString();
            }

            if (monthField != null)
            {
                monthField.text = (GameTimeHandler.CurrentDateTime.Months + 1).ToString();
            }

            if (yearField != null)
            {
                yearField.text = (GameTimeHandler.CurrentDateTime.Years + 1).ToString();
            }

            if (dmyField != null)
            {
                // Shows day, month and year on three lines in that order.
                dmyField.text = (GameTimeHandler.CurrentDateTime.Days + 1).ToString() + "\n" + (GameTimeHandler.CurrentDateTime.Months + 1).ToString() + "\n" + (GameTimeHandler.CurrentDateTime.Years + 1).ToString();
            }
        }
    } 
}
