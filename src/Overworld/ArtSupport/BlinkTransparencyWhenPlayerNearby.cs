using Overworld.TopDownCharacterControls;
using UnityEngine;

namespace Overworld.ArtSupport
{
    public class BlinkTransparencyWhenPlayerNearby : MonoBehaviour
    {
        [SerializeField] private float speed = 1;
        [SerializeField] private float min;
        [SerializeField] private float max;
        [SerializeField] private float awayAmount;
        [SerializeField] private float distance;

        private float psuedoMax => max - min;

        float timer;

        // Update is called once per frame
        void Update()
        {
            var temp = GetComponentInChildren<Renderer>().material.color;
            if((PlayerController.Instance.transform.position - transform.position).sqrMagnitude > distance * distance)
            {
                GetComponentInChildren<Renderer>().material.color = new Color(temp.r, temp.g, temp.b, awayAmount);
                return;
            }
            timer += speed * Time.deltaTime;
            if(timer % (psuedoMax * 2) > psuedoMax)
            {
                GetComponentInChildren<Renderer>().material.color = new Color(temp.r, temp.g, temp.b, min + psuedoMax - timer % psuedoMax);
            }
            else
            {
                GetComponentInChildren<Renderer>().material.color = new Color(temp.r, temp.g, temp.b, min + timer % psuedoMax);
            }
        }
    }
}
