/*
 * Item slot that accepts up to neededQuantity items of the listed types from the inventory and can
 * hand one back. Interact inserts the selected item when it matches a listed type; otherwise it
 * calls Remove, which returns one item to empty hands. Count changes fire SaveValue, and after
 * each Interact the count is copied into counterValue. Overlap and ClickCanFallTrough use
 * _fallTroughWith to decide whether a click hits this slot, and Value exposes the fill as a 0 to 1
 * ratio.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Abandoned.Cola;
using Abandoned.Items;

namespace FenleZo.Abandoned.Controllers
{
	public class MultiItemInput : AbstractInteractable
	{
		public enum FallTrouhgKind
		{
			Always,
			EmptyHands,
			WithItem
		}

		[SerializeField] private ItemType[] items;
		[SerializeField] private int neededQuantity = 1;
		[SerializeField] private int currentCount;
		[SerializeField] private bool removable;
		[SerializeField] private FallTrouhgKind _fallTroughWith;
		[SerializeField] private AudioSource _insert;
		[SerializeField] private AudioSource _remove;
		
		public bool forceUseItem;
		
		public AbstractValue counterValue;

		/// <summary>
		/// The setter clamps to 0..neededQuantity and then saves, so with neededQuantity 3 setting
		/// 5 stores 3, and going below zero stores 0.
		/// </summary>
		public int Count
		{
			get { return currentCount; }
			set
			{
				currentCount = Mathf.Clamp(value, 0, neededQuantity);
				SaveValue.Fire(this);
			}
		}

		public bool IsFull
		{
			get { return currentCount == (neededQuantity); }
		}

		public int Quantity
		{
			get { return neededQuantity; }
		}

		public UnityEvent ItemOnUse;
		public UnityEvent ItemOnPickup;

		[Inject] private IInventory _inventory;
		[Inject] private InventorySignal.OnPickUp _onPickUp;
		[Inject] private InventorySignal.OnUse _onUse;

		public override void Interact()
		{
			bool doFallTrough = true;

			for (int i = 0; i < items.Length; i++)
			{
				ItemType item = items[i];

				if (_inventory.Selected.Is(item))
				{
					if (Count < Quantity)
					{
						_inventory.Remove(item, forceUseItem);
						Count += 1;
						_onUse.Fire();
						ItemOnUse.Invoke();
						if (_insert != null) _insert.Play();
					}

					// Any matching selection stops the removal below, even when the slot is
					// already full and nothing was inserted.
					doFallTrough = false; // block falling trough
				}
			}

			if (doFallTrough) Remove();

			if (counterValue)
			{
				counterValue.Value = Count;
			}
		}

		public void Remove(float delay = 0f)
		{
			if (delay > 0f)
			{
				DOVirtual.DelayedCall(delay, () => Remove());
				return;
			}

			// Only hands an item back when the hands are empty, and gives back at most one per
			// call: the first listed type that Put accepts.
			if (removable && currentCount > 0)
			{
				if (_inventory.Selected.Is(Item.None))
				{
					for (int i = 0; i < items.Length; i++)
					{
						ItemType item = items[i];

						if (_inventory.Put(item))
						{
							Count -= 1;
							_onPickUp.Fire(item, transform.position);
							ItemOnPickup.Invoke();
							if (_remove != null) _remove.Play();
							break;
						}
					}
				}
			}
		}

		public override bool ClickCanFallTrough()
		{
			return _fallTroughWith == FallTrouhgKind.Always && base.ClickCanFallTrough();
		}

		public override bool Overlap(Vector2 position)
		{
			bool itemSelected = !_inventory.Selected.Is(Item.None);
			bool overlap = base.Overlap(position);
			bool outcome = false;

			// EmptyHands reports a hit only while an item is selected, and WithItem only with
			// empty hands; Always passes the base result through unchanged.
			if (_fallTroughWith == FallTrouhgKind.Always)
			{
				outcome = overlap;
			}
			else if (itemSelected && _fallTroughWith == FallTrouhgKind.EmptyHands)
			{
				outcome = overlap;
			}
			else if (!itemSelected && _fallTroughWith == FallTrouhgKind.WithItem)
			{
				outcome = overlap;
			}

			return outcome;
		}

		public override double Value
		{
			// Count 2 of Quantity 4 reads 0.5; the setter floors, so writing 0.6 with Quantity 4
			// stores 2.
			get { return Mathf.Clamp(Count/Mathf.Max(Quantity, 1f),0f,1f); }
			set
			{
				this.Count = Mathf.FloorToInt((float) value*Quantity);
				SaveValue.Fire(this);
			}
		} 
	}
}
