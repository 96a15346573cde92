/*
 * Relays EventSystem pointer enter and exit events to two assignable delegates, so other code can
 * add hover behavior without its own handler. Both start null and are skipped until set. Assigning
 * replaces the delegate, while += adds to it.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace Library.UI
{
    public class OnHoverGeneric : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Action onHoverEvents = null;

        private Action onHoverEndEvents = null;

        /************************ Getters and Setters ************************/

        public Action OnHoverEvents
        {
            get { return onHoverEvents; }
            set { onHoverEvents = value; }
        }

        public Action OnHoverEndEvents
        {
            get { return onHoverEndEvents; }
            set { onHoverEndEvents = value; }
        }

        /************************ Public Functions ************************/

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The null check lets hover events arrive before anything is assigned.
            if (OnHoverEvents != null)
                OnHoverEvents();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (OnHoverEndEvents != null)
                OnHoverEndEvents();
        }
    }
}
