using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Abandoned.Items
{
    /// <summary>
    /// A slot of the inventory bar: shown with its item's icon while it holds one.
    /// </summary>
    public class ItemController : MonoBehaviour
    {
        [Header("View")]
        public Image icon;
        [Tooltip("Hint that points the tutorial at this item")]
        public GameObject tutor;

        [Inject] private InventoryController inventory;

        public ItemType Type { get; private set; }

        public void Set(ItemType type)
        {
            Type = type;
            icon.sprite = type ? type.icon : null;
            gameObject.SetActive(type != null);
        }

        /// <summary>
        /// The slot's button: takes its item in hand, or puts it back when already in hand.
        /// </summary>
        public void Select()
        {
            inventory.Select(this);
        }

        public void ShowTutor()
        {
            tutor.SetActive(true);
        }

        public void HideTutor()
        {
            tutor.SetActive(false);
        }
    }
}
