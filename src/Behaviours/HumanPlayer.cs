/*
 * Human player whose owning client turns left click, right click and the R key into commands that
 * the server runs against the selected inventory item. Interaction raycasts from the ragdoll
 * camera along the direction the client sends, then calls the target's interaction handler with
 * the held item or, if the player can interact, picks up a dropped item. DisplayUsingProgress
 * messages only the owning connection.
 */
using Mirror;
using UnityEngine;
using FacilityManager.Client;
using static FacilityManager.Server.Item;

namespace FacilityManager.Behaviours
{
    public class HumanPlayer : LivingPlayer
    {
        public override PlayerType Type => PlayerType.Human;

        public InventoryBehaviour Inventory { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Inventory = GetComponent<InventoryBehaviour>();
        }

        protected override void Update()
        {
            base.Update();

            if (!isLocalPlayer)
                return;

            // Prevent inputs when ESCAPE menu opened
            if (ClientManager.Ui.IsGamePaused)
                return;

            if (Input.GetMouseButtonDown(0))
                CmdUse(UseType.LMB);

            if (Input.GetMouseButtonDown(1))
                CmdUse(UseType.RMB);

            if (Input.GetKeyDown(KeyCode.R))
                CmdReload();
        }

        public void DisplayUsingProgress(UseItemType type)
        {
            // Sent only to this player's own connection, so only its owner sees the use progress.
            connectionToClient.Send(new DisplayUsingMessage() { Type = type });
        }

        [Command]
        protected override void CmdInteract(Vector3 cameraDirection)
        {
            // The ray origin comes from the server's ragdoll camera position; only the direction
            // is supplied by the client.
            if (Physics.Raycast(new Ray(RagdollBehaviour.Ragdoll.CameraPosition, cameraDirection),
                                out var hit,
                                InteractionDistance,
                                InteractionMask))
            {
                GameObject target = hit.transform.gameObject;

                if (target.CompareTag(Tags.Interactable))
                    target.GetComponent<Interactable>().OnInteract(Inventory.SelectedItem, this);

                if (CanInteract && target.CompareTag(Tags.PickableItem))
                    target.GetComponent<ItemDrop>().AddToInventory(Inventory);
            }
        }

        [Command]
        private void CmdUse(UseType useType)
        {
            if (!CanInteract) return;
            // A null selected item makes the command do nothing.
            Inventory.SelectedItem?.UseItem(this, useType);
        }

        [Command]
        private void CmdReload()
        {
            if (!CanInteract) return;
            Inventory.SelectedItem?.ReloadItem(this);
        }
    }
}
