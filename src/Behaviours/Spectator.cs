/*
 * Sets up the local spectator. On start it announces itself on the event bus, sets the status text
 * and attaches the shared camera to its own transform. On stop, only for the local player, it
 * detaches the camera and leaves it at the spectator's last position.
 */
using FacilityManager.Client;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class Spectator : Player
    {
        public override PlayerType Type => PlayerType.Other;
        
        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            EventBus.Post("SpectatorSpawned");
            
            ClientManager.SetDiscordStatus("Waiting as Spectator");
            ClientManager.Camera.SetPlayer(transform);
            // Places the camera at zero offset under the spectator transform with identity
            // rotation, so the camera follows the spectator's own position and facing.
            ClientManager.Camera.PlaceIn(Vector3.zero, transform);
            ClientManager.Camera.SetLocalRotation(Quaternion.identity);
        }

        public override void OnStopClient()
        {
            base.OnStopClient();
            
            // Remote spectators never held the camera, so only the local one releases it.
            if (!isLocalPlayer)
                return;
            
            ClientManager.Camera.SetPlayer(null);
            ClientManager.Camera.PlaceIn(transform.position, null);
        }
    }
}
