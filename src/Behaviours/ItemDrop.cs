/*
 * A networked pickup lying in the world that holds one item. On the server it creates the item
 * from its serialized reference, unless SetItem already gave it one. It sends its position to
 * clients about once per second. When an inventory accepts the item, the pickup is destroyed.
 */
using FacilityManager.Server;
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class ItemDrop : NetworkBehaviour
    {
        [Header("Item settings")]
        [SerializeField]
        private ItemReference _itemReference;

        public ItemReference Reference => _itemReference;
        
        private float _updateTimer;
        
        private Item _item;

        public override void OnStartServer()
        {
            // An item set through SetItem before start, such as one just dropped, is kept instead
            // of a new one being created.
            if (_item != null)
                return;
            
            _item = Game.Items.Create(_itemReference);
        }

        private void Update()
        {
            if (!isServer)
                return;

            if (_updateTimer <= 0)
            {
                // The timer resets to one second and counts down each frame, so the transform is
                // broadcast about once per second.
                _updateTimer = 1;
                RpcUpdateTransform(transform.position, transform.rotation);
            }

            _updateTimer -= Time.deltaTime;
        }

        public void AddToInventory(InventoryBehaviour inventory)
        {
            if (inventory.AddItem(_item))
                NetworkServer.Destroy(gameObject);
        }

        public void SetItem(Item item)
        {
            _item = item;
        }

        [ClientRpc]
        private void RpcUpdateTransform(Vector3 position, Quaternion rotation)
        {
            // Offsets of 0.1 units or less are ignored, so the client keeps its own position
            // unless it has drifted further.
            if (Vector3.Distance(transform.position, position) <= 0.1)
                return;

            transform.position = position;
            transform.rotation = rotation;
        }
    }
}
