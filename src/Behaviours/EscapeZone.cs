/*
 * On the server, counts a human player reaching this trigger as an escape, respawns them as a
 * spectator, then recalculates whether the round should end.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class EscapeZone : NetworkBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (!isServer)
                return;

            if (!other.gameObject.CompareTag(Tags.Player))
                return;

            var player = other.GetComponent<Player>();

            if (player.Type != PlayerType.Human)
                return;

            ++Game.Session.Summary.Escapes;

            player.Member.SpawnAs(PlayerClass.Spectator);

            Game.Session.Summary.CalculateRoundEnding();
        }
    }
}
