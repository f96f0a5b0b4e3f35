/*
 * Hurts each player entering this trigger on the server, and on that player's own client plays the
 * first-person explosion flash when enabled.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{


    public class ExplosionZone : NetworkBehaviour
    {
        [SerializeField] private int damageCount = 10;
        [SerializeField] private bool getPlayerFlashed = true;

        private void OnTriggerEnter(Collider other)
        {
            if (!other.gameObject.CompareTag(Tags.Player))
                return;

            LivingPlayer player = other.GetComponent<LivingPlayer>();

            if (player.isLocalPlayer & getPlayerFlashed)
                Client.FPAnimations.Self.Explode();

            if (!isServer)
                return;

            // The damage is credited to the WaitingPlayer class.
            player.Hurt(damageCount, PlayerClass.WaitingPlayer);
        }
    }
}
