/*
 * Acts as a single grid cell. It holds one item, shows that item's icon on its button, and passes
 * clicks and hovers on to callbacks with itself as the argument. The OnHoverGeneric component on
 * the button reports the hovers. The cell also shows or hides a selection marker image.
 */
using UnityEngine;
using UnityEngine.UI;
using Synthesis;
using System;
using Library.UI;

namespace Inventory.UI
{
    public class InventoryItemElement : MonoBehaviour
    {
        [SerializeField] private Item targetInventoryItem;
        [SerializeField] private Button button;
        private Action<InventoryItemElement> onClick;
        private Action<InventoryItemElement> onHover;
        [SerializeField] private Image selectedIcon;
        [SerializeField] private Sprite nullSprite;
        public Item TargetInventoryItem { get => targetInventoryItem; set => targetInventoryItem = value; }
        public Button Button { get => button; set => button = value; }
        public Action<InventoryItemElement> OnClick { get => onClick; set => onClick = value; }
        public Action<InventoryItemElement> OnHover { get => onHover; set => onHover = value; }

        void Awake()
        {
            // The button must carry an OnHoverGeneric component. Otherwise GetComponent returns
            // null and the subscription throws.
            Button.onClick.AddListener(OnClickFunction);
            OnHoverGeneric hovGeneric = Button.GetComponent<OnHoverGeneric>();
            hovGeneric.OnHoverEvents += OnHoverFunction;
        }

        public void Set(Item item, Action<InventoryItemElement> clickFunction, Action<InventoryItemElement> hoverFunction)
        {
            TargetInventoryItem = item;
            // The callbacks are combined with +=, so calling Set again on the same cell makes a
            // click run both the old and the new callbacks.
            OnClick += clickFunction;
            OnHover += hoverFunction;

            // A null item shows nullSprite instead of an empty image.
            Button.image.sprite = item != null ? item.Icon : null;
            if(item == null)
            {
                Button.image.sprite = nullSprite;
            }
        }

        private void OnClickFunction()
        {
            if(OnClick != null)
            {
                OnClick(this);
            }
        }

        private void OnHoverFunction()
        {
            if (OnHover != null)
            {
                OnHover(this);
            }
        }

        public void Select()
        {
            selectedIcon.enabled = true;
        }
        public void UnSelect()
        {
            selectedIcon.enabled = false;
        }
        public void Toggle()
        {
            selectedIcon.enabled = !selectedIcon.enabled;
        }
    }
}
