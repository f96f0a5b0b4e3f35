/*
 * Server-side record of one connected player: its connection, username, current class and spawned
 * player object. SpawnAs replaces any existing player object with a new one of the given class,
 * binds it to the connection, positions it through the spawner and announces it on Discord. The
 * random variants pick a class number and call SpawnAs. AddItem acts through the player object and
 * Kick through the connection.
 */
using Mirror;
using UnityEngine;
using FacilityManager.Behaviours;
using FacilityManager.Server;
using FacilityManager.Client;

namespace FacilityManager.Server
{
    public class Member
    {
        public string Username { get; private set; }
        public PlayerClass Class { get; private set; }
        public NetworkConnection Connection { get; private set; }
        public Player PlayerObject { get; internal set; }

        public Member(NetworkConnection connection, string username)
        {
            Connection = connection;
            Username = username;
        }

        public void SpawnAs(PlayerClass spawnClass)
        {
            // The old object is destroyed across the network first, so one connection never keeps
            // two player objects.
            if (PlayerObject != null)
            {
                NetworkServer.Destroy(PlayerObject.gameObject);
            }
            
            GameObject spawned = EntitySpawner.SpawnPlayer(spawnClass);
            // Appends the connection id to the object name; for example, "Player" on connection 3
            // becomes "Player [connId=3]".
            spawned.name = $"{spawned.name} [connId={Connection.connectionId}]";
            NetworkServer.ReplacePlayerForConnection(Connection, spawned, true);
            // Positioning happens after the object has been assigned to the connection.
            FmServer.Spawner.Spawn(spawned, spawnClass);

            PlayerObject = spawned.GetComponent<Player>();
            Class = spawnClass;

            FmServer.SendDiscord($"{Username} spawned in round as {spawnClass}.");
        }

        public void SpawnAsRandom()
        {
            // The int overload of Random.Range excludes its upper bound, so this picks from 2 to
            // 6; the two methods below pick from 5 to 6 and from 2 to 4.
            PlayerClass _class = (PlayerClass)Random.Range(2, 7);

            SpawnAs(_class);
        }

        public void SpawnAsRandomScp()
        {
            PlayerClass _class = (PlayerClass)Random.Range(5, 7);

            SpawnAs(_class);
        }

        public void SpawnAsRandomHuman()
        {
            PlayerClass _class = (PlayerClass)Random.Range(2, 5);

            SpawnAs(_class);
        }

        public void AddItem(ItemReference item)
        {
            if (PlayerObject == null) return;

            if (PlayerObject.TryGetComponent(out InventoryBehaviour inventory))
            {
                inventory.CreateItem(item);
            }
        }

        public void Kick()
        {
            // In Mirror, id 0 is the host's own local connection, which is never sent a kick.
            if (Connection.connectionId == 0) return;

            DisconnectMessage rule = new DisconnectMessage { Type = DisconnectionReason.Kick };
            
            Connection.Send(rule);
        }
    }
}
