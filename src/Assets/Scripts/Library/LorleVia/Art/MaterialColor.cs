/*
 * Sets this object's renderer material color once, from the serialized color, on Awake.
 */
using UnityEngine;


namespace Library.Art
{
    public class MaterialColor : MonoBehaviour
    {
        [SerializeField]
        private Color color;

        private void Awake() {
            GetComponent<Renderer>().material.color = color;
        }
    }
}
