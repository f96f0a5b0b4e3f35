/*
 * Keeps a list of up to six item slots for each human player and drives selecting, picking up and
 * dropping items. The server owns the list and clients get a copy through a SyncList. Client UI
 * events and the T key become commands. The server checks each command, then changes the list
 * through AddItem, RemoveItem, DropItem and SelectSlot, and a target RPC tells the owning client
 * which slot index is selected. On the owning client each list change posts the whole list to the
 * event bus. The server fills the list with the player's start items when it starts and drops
 * every item when it stops.
 */
using System;
using System.Collections.Generic;
using FacilityManager.Client;
using FacilityManager.Server;
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class InventoryBehaviour : NetworkBehaviour
    {
        public const int MaxItemAmount = 6;
        private HumanPlayer _player;
        /// <summary>
        /// Changes made on the server replicate to clients. Slots compare equal by Item alone, so
        /// Remove, Contains and IndexOf all match on the item reference.
        /// </summary>
        private readonly SyncList<InventorySlot> _slots = new();
        public bool HasSpace => _slots.Count < MaxItemAmount;
        public IEnumerable<InventorySlot> Slots => _slots;
        public Item SelectedItem { get; private set; }
        
        private void Awake()
        {
            // Awake runs before OnStartServer, so _player is set by the time the start items are
            // created.
            _player = GetComponent<HumanPlayer>();
        }

        public override void OnStartServer()
        {
            base.OnStartServer();

            foreach (ItemReference startItem in _player.Properties.StartItems)
                CreateItem(startItem);
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            _slots.Callback += OnInventoryUpdated;
            
            EventBus<int>.Subscribe("SelectInventorySlot", CmdSelectSlot);
            EventBus<int>.Subscribe("DropInventorySlot", CmdDropItem);

            ClientManager.Ui.CanSwitchInventory = true;
            // The sync callback only fires on later changes, so one call by hand gives the UI the
            // current list; the operation and slot arguments are ignored.
            OnInventoryUpdated(0, -1, new InventorySlot(), new InventorySlot());
        }

        public override void OnStopServer()
        {
            base.OnStopServer();
            if (!NetworkServer.active) return;
            
            // Each DropItem removes the slot at index 0 through RemoveItem, so the loop shrinks
            // the list until it is empty and spawns every item near the player.
            while (_slots.Count > 0)
                DropItem(_slots[0].Item);
        }

        public override void OnStopClient()
        {
            base.OnStopClient();
            if (!isLocalPlayer) return;

            EventBus<int>.Unsubscribe("SelectInventorySlot", CmdSelectSlot);
            EventBus<int>.Unsubscribe("DropInventorySlot", CmdDropItem);
            ClientManager.Ui.CanSwitchInventory = false;
        }

        private void Update()
        {
            if (!isLocalPlayer) return;
            
            if (ClientManager.Ui.IsGamePaused)
                return;
            
            if (Input.GetKeyDown(KeyCode.T))
                CmdDropItem(-1);
        }

        public bool AddItem(Item item)
        {
            if (!HasSpace)
            {
                _player.DisplayHint("full_inventory", 3);
                return false;
            }
            
            _slots.Add(new InventorySlot(item));
            return true;
        }
        
        public bool CreateItem(ItemReference item)
        {
            // Space is checked before Game.Items.Create, so no item is created while the inventory
            // is full.
            if (!HasSpace)
            {
                _player.DisplayHint("full_inventory", 3);
                return false;
            }

            AddItem(Game.Items.Create(item));
            return true;
        }

        public bool RemoveItem(Item item)
        {
            if (!_slots.Remove(new InventorySlot(item)))
                return false;

            // If the removed item was selected, the selection is cleared and the item hidden.
            // Otherwise the same item is selected again without hiding, which only resends its
            // index, because indices shift. Example: with A, B, C and C selected at 2, removing A
            // moves C to 1 and sends 1.
            bool showHiding = SelectedItem == item;
            SelectSlot(showHiding ? null : SelectedItem, showHiding);
            return true;
        }

        public void DropItem(Item item)
        {
            if (!RemoveItem(item))
                return;

            // The item spawns 1.5 units above the player's position.
            Vector3 position = transform.position + new Vector3(0f, 1.5f, 0f);
            Game.Items.Spawn(item, position, Quaternion.identity);
        }

        public void SelectSlot(Item itemToSelect) => SelectSlot(itemToSelect, true);

        private void SelectSlot(Item itemToSelect, bool showHiding)
        {
            // Null is allowed and means nothing selected. IndexOf then gives -1 when no slot
            // matches.
            if (itemToSelect != null && !_slots.Contains(new InventorySlot(itemToSelect)))
                throw new Exception("Inventory does not contain item");

            var slotNumber = _slots.IndexOf(new InventorySlot(itemToSelect));
            TargetSelectSlot(slotNumber);

            if (showHiding)
            {
                // The previous item is hidden before the new one is picked up.
                SelectedItem?.HideItem(_player);
                if (itemToSelect != null)
                    itemToSelect.PickupItem(_player);
            }

            SelectedItem = itemToSelect;
        }

        private void OnInventoryUpdated(SyncList<InventorySlot>.Operation op, int index, InventorySlot oldItem, InventorySlot newItem)
        {
            EventBus<SyncList<InventorySlot>>.Post("UpdateInventory", _slots);
        }
        
        #region Command handling
        
        [TargetRpc]
        private void TargetSelectSlot(int slotNumber) => EventBus<int>.Post("UpdateSelectedSlot", slotNumber);

        [Command]
        private void CmdSelectSlot(int slotNumber)
        {
            if (!_player.CanInteract)
                return;

            if (slotNumber < 0)
                return;

            // An index past the end clears the selection. Example: choosing slot 5 with three
            // items deselects.
            if (slotNumber >= _slots.Count)
            {
                SelectSlot(null);
                return;
            }
            
            Item itemToSelect = _slots[slotNumber].Item;
            // Choosing the already selected item changes nothing, so it is not hidden and picked
            // up again.
            if (SelectedItem == itemToSelect) return;
            
            SelectSlot(itemToSelect);
        }

        [Command]
        private void CmdDropItem(int slotNumber)
        {
            if (!_player.CanInteract)
                return;

            // -1 drops the selected item. When nothing is selected, RemoveItem finds no matching
            // slot and nothing is dropped.
            if (slotNumber < -1 || slotNumber >= _slots.Count)
                return;
            
            DropItem(slotNumber == -1 ? SelectedItem : _slots[slotNumber].Item);
        }
        
        #endregion
    }

    /// <summary>
    /// Item is not serialized, so clients receive only Reference (type and variant) for each slot.
    /// </summary>
    public struct InventorySlot : IEquatable<InventorySlot>
    {
        [NonSerialized]
        public Item Item;

        public ItemReference Reference;

        public InventorySlot(Item item)
        {
            Item = item;
            Reference = item == null ? default : new ItemReference(item.Type, item.Variant);
        }

        /// <summary>
        /// Equality ignores Reference and compares the Item reference only.
        /// </summary>
        public bool Equals(InventorySlot other) => Item == other.Item;

        public override int GetHashCode() => Item.GetHashCode();
    }
}
