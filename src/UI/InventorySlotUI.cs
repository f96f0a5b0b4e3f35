/*
 * One inventory slot that shows an icon, colours its border for selection and enlarges and names
 * the item while hovered. A click posts the slot's sibling index, so its position under the parent
 * is its inventory index. A left click selects the slot and closes the inventory, and a right
 * click drops the item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FacilityManager.UI {
	public class InventorySlotUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler {
		[SerializeField] private InventoryUI _inventoryUi;

		[Header("Slot UI elements")]
		[SerializeField] Texture blankIcon;
		[SerializeField] RawImage slotImage;
		[SerializeField] Text itemTitle;

		private Image _border;
		private string _itemName;

		private void Awake() {
			// The border Image must sit on the same object as this component.
			_border = GetComponent<Image>();
		}

		public void Select() {
			_border.color = Color.red;
		}

		public void Deselect() {
			_border.color = Color.white;
		}

		/// <summary>
		/// The parameter shares the field's name, so this. is needed to set the field.
		/// </summary>
		public void AssignItem(Texture texture, string _itemName) {
			slotImage.texture = texture;
			this._itemName = _itemName;
		}

		public void UnsetItem() {
			slotImage.texture = blankIcon;
			_itemName = "";
		}

		public void OnPointerEnter(PointerEventData eventData) {
			itemTitle.text = _itemName;
			transform.localScale = new Vector3(1.1f, 1.1f, 1f);
		}

		public void OnPointerExit(PointerEventData eventData) {
			itemTitle.text = "";
			transform.localScale = new Vector3(1f, 1f, 1f);
		}

		public void OnPointerDown(PointerEventData eventData) {
			if(eventData.button == PointerEventData.InputButton.Left) {
				itemTitle.text = "";
				transform.localScale = new Vector3(1f, 1f, 1f);
				// Hover styling is reset first because the slot stays under the pointer while the
				// inventory closes.
				EventBus<int>.Post("SelectInventorySlot", transform.GetSiblingIndex());
				_inventoryUi.Opened = false;
				Client.ClientManager.Ui.SetupCursorVisibility();
			} else if(eventData.button == PointerEventData.InputButton.Right) {
				EventBus<int>.Post("DropInventorySlot", transform.GetSiblingIndex());
			}
		}
	}
}
