/*
 * Hides the inventory view's object while this component is enabled and activates it again on
 * disable, whatever its state was before. Both steps are skipped when no InventoryView instance
 * exists.
 */
using Abandoned.Items;
using UnityEngine;

namespace FenleZo
{
    public class InventoryHider : MonoBehaviour
    {
        void OnEnable()
        {
            if (Singleton<InventoryView>.Instance)
            {
                Singleton<InventoryView>.Instance.gameObject.SetActive(false);
            }
        }

        void OnDisable()
        {
            if (Singleton<InventoryView>.Instance)
            {
                Singleton<InventoryView>.Instance.gameObject.SetActive(true);
            }
        }
    }
}
