/*
 * Places a newly spawned player object according to its class. Spawn runs on the server and reads
 * the object's PlayerTransform. It then moves the object to the spectator point, the shared SCP
 * spawn or a random human spawnpoint, or leaves it unmoved for waiting players. Teleport sets the
 * position and rotation on the server and sends the same pose to clients by RPC.
 */
using UnityEngine;
using Mirror;
using FacilityManager.Behaviours;

namespace FacilityManager.Server
{
    public class PlayerSpawner : NetworkBehaviour
    {
        [Header("Spawnpoint transforms")]
        [SerializeField] private Transform[] humanSpawnpoints;
        [SerializeField] private Transform spectatorPoint;
        [SerializeField] private Transform scp173Spawn;

        [Server]
        public void Spawn(GameObject player, PlayerClass playerClass)
        {
            PlayerTransform _playerTransform = player.GetComponent<PlayerTransform>();

            // Objects without a PlayerTransform are left where they are.
            if (_playerTransform == null) return;

            switch (playerClass)
            {
                case PlayerClass.Spectator:
                    Teleport(_playerTransform, spectatorPoint);
                    break;
                case PlayerClass.Scp173:
                case PlayerClass.Scp939:
                    Teleport(_playerTransform, scp173Spawn);
                    break;
                case PlayerClass.WaitingPlayer:
                    /* You in void */
                    break;
                default:
                    // Every class not listed above ends up here, so humanSpawnpoints must hold at
                    // least one entry.
                    int spawn = Random.Range(0, humanSpawnpoints.Length);
                    Teleport(_playerTransform, humanSpawnpoints[spawn]);
                    break;
            }
        }

        private void Teleport(PlayerTransform netTransform, Transform spawnpoint)
        {
            Transform transform = netTransform.transform;

            transform.position = spawnpoint.position;
            transform.rotation = spawnpoint.rotation;

            // The RPC sends the same pose to clients so that they match the server.
            netTransform.RpcTeleportAndRotate(spawnpoint.position, spawnpoint.rotation);
        }
    }
}
