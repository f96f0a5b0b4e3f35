/*
 * Mirrors the local player's inventory into a fixed array of slot widgets. Event-bus messages
 * drive it: one for the item list, one for the selected slot and one for player despawn. Each
 * item-list update clears every slot and refills the slots in list order. Selection moves a
 * highlight between slots, with -1 meaning none. Opened is true only when the canvas group is
 * fully opaque.
 */
using FacilityManager.Behaviours;
using FacilityManager.Client;
using FacilityManager.Utils;
using Mirror;
using UnityEngine;

namespace FacilityManager.UI {
	[RequireComponent(typeof(CanvasGroup))]
	public class InventoryUI : MonoBehaviour {
		[Header("Inventory slots")][SerializeField] private InventorySlotUI[] slots;

		private CanvasGroup _alphaGroup;
		/// <summary>
		/// -1 means no slot is highlighted. The selection event uses the same value for "nothing
		/// selected".
		/// </summary>
		private int         _selectedSlot = -1;

		public bool Opened {
			get => _alphaGroup.alpha == 1;
			set => _alphaGroup.SetState(value);
		}

		private void Start() {
			_alphaGroup = GetComponent<CanvasGroup>();
		}

		public void OnEnable() {
			EventBus<SyncList<InventorySlot>>.Subscribe(EventId.UpdateInventory,   OnUpdateInventory);
			EventBus<int>                    .Subscribe(EventId.UpdateSelectedSlot, OnUpdateSelectedSlot);
			EventBus                         .Subscribe(EventId.PlayerDespawned, OnPlayerDespawned);
		}

		private void OnDisable() {
			EventBus<SyncList<InventorySlot>>.Unsubscribe(EventId.UpdateInventory,   OnUpdateInventory);
			EventBus<int>                    .Unsubscribe(EventId.UpdateSelectedSlot, OnUpdateSelectedSlot);
			EventBus                         .Unsubscribe(EventId.PlayerDespawned, OnPlayerDespawned);
		} 

		private void OnUpdateSelectedSlot(int newSlot) {
			// The old slot is deselected before the new one is selected, so sending the same index
			// again deselects that slot and then selects it.
			if (_selectedSlot != -1) slots[_selectedSlot].Deselect();
			if (newSlot != -1) slots[newSlot].Select();

			_selectedSlot = newSlot;
		}

		private void OnPlayerDespawned() {
			Opened = false;
		}

		private void OnUpdateInventory(SyncList<InventorySlot> items) {
			// Slots are cleared first so that, after a shorter list arrives, the slots past its
			// end stay empty. The list must not hold more entries than there are slots, or
			// slots[num] runs past the array.
			foreach (var slot in slots) {
				slot.UnsetItem();
			}

			var num = 0;
			foreach (var itemSlot in items) {
				var slot = itemSlot;
				// The entry's Type picks the item definition and its Variant indexes that
				// definition's variants. The variant supplies the icon and the localization key
				// for the name.
				var item = Game.Items.GetItemDefinition(slot.Reference.Type).Variants[slot.Reference.Variant];
				slots[num].AssignItem(item.InventoryIcon, Localization.GetText(item.NameId));
				num++;
			}
		}
	}
}
