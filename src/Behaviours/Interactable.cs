/*
 * Base for networked objects the player's interaction raycast can trigger; subclasses receive the
 * held item and the interacting player.
 */
using Mirror;
using FacilityManager.Server;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    [RequireComponent(typeof(Collider))]
    public abstract class Interactable : NetworkBehaviour
    {
        public abstract void OnInteract(Item heldItem, LivingPlayer interacter);
    }
}
