// Stand-in for Mirror's NetworkServer: connections, message handlers and spawned objects of the in-process server.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        public static int maxConnections;

        internal static ushort port;
        private static readonly Dictionary<string, Action<NetworkConnection, NetworkReader>> s_handlers = new Dictionary<string, Action<NetworkConnection, NetworkReader>>();
        private static uint s_nextNetId = 1;
        private static ulong s_nextSceneId = 1;
        private static int s_nextConnectionId = 1;

        public static bool active { get; private set; }
        public static NetworkConnectionToClient localConnection { get; private set; }

        // Listens on the active transport's port; logs an error and stays inactive when the port is taken.
        public static void Listen(int maxConnections)
        {
            ushort listenPort = Transport.active != null ? Transport.active.Port : (ushort)7777;
            if (active) return;
            if (InProcessNetwork.IsPortTaken(listenPort))
            {
                Debug.LogError($"Server could not listen on port {listenPort}: the port is already in use");
                return;
            }
            NetworkLoop.Ensure();
            NetworkServer.maxConnections = maxConnections;
            port = listenPort;
            active = true;
            s_handlers.Clear();
            connections.Clear();
            s_nextConnectionId = 1;
            RegisterHandler<ReadyMessage>((conn, message) => ManagerOrDefault(m => m.OnServerReady(conn as NetworkConnectionToClient), () => SetClientReady(conn as NetworkConnectionToClient)));
            RegisterHandler<AddPlayerMessage>((conn, message) => NetworkManager.singleton?.OnServerAddPlayer(conn as NetworkConnectionToClient));
            Debug.Log($"Server listening on port {listenPort}");
        }

        // Replaces the handler registered for T, if any.
        public static void RegisterHandler<T>(Action<NetworkConnection, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
        {
            // requireAuthentication is ignored in this stub; Mirror disconnects an unauthenticated
            // connection that sends such a message. Replacing an existing handler is silent here,
            // while Mirror logs a warning.
            s_handlers[typeof(T).FullName] = (conn, reader) => handler(conn, MessagePacking.Unpack<T>(reader));
        }

        public static void UnregisterHandler<T>() where T : struct, NetworkMessage => s_handlers.Remove(typeof(T).FullName);
        public static void SendToReady<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage => SendToAll(message, channelId, true);

        public static void SendToAll<T>(T message, int channelId = Channels.Reliable, bool sendToReadyOnly = false) where T : struct, NetworkMessage
        {
            byte[] packet = MessagePacking.Pack(message);
            // Mirror returns after this warning when the server is inactive; the stub goes on to
            // send to whatever connections it still holds.
            if (!active) Debug.LogWarning($"NetworkServer.SendToAll({typeof(T).Name}): the server is not active");
            foreach (NetworkConnectionToClient conn in connections.Values.ToList())
            {
                if (!sendToReadyOnly || conn.isReady) conn.SendPacket(packet);
            }
        }

        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            if (!active || obj == null)
            {
                Debug.LogError($"NetworkServer.Spawn({(obj == null ? "null" : obj.name)}): the server is not active or the object is null");
                return;
            }
            // An object without a NetworkIdentity gets one added here; Mirror logs an error and
            // does not spawn it.
            NetworkIdentity identity = IdentityOf(obj);
            if (identity.serverStarted) return;
            identity.connectionToClient = ownerConnection as NetworkConnectionToClient;
            SpawnIdentity(identity);
        }

        // Spawns every live scene object that carries a NetworkIdentity or a NetworkBehaviour (adding the identity).
        public static bool SpawnObjects()
        {
            if (!active) return false;
            // In Mirror, scene objects carry their NetworkIdentity and a sceneId set in the
            // editor; here a NetworkBehaviour without an identity gets one, parents first, and
            // sceneIds are numbered at spawn.
            foreach (NetworkBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<NetworkBehaviour>().OrderBy(b => Depth(b.transform)))
            {
                if (behaviour.netIdentity == null) behaviour.gameObject.AddComponent<NetworkIdentity>();
            }
            foreach (NetworkIdentity identity in UnityEngine.Object.FindObjectsOfType<NetworkIdentity>().Where(i => !i.serverStarted))
            {
                if (identity.sceneId == 0) identity.sceneId = s_nextSceneId++;
                SpawnIdentity(identity);
            }
            return true;
        }

        // Stop callbacks, then Object.Destroy.
        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            // Like Mirror, a destroyed object keeps its state (isServer, owner); only UnSpawn resets it.
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null) Unspawn(identity, false);
            UnityEngine.Object.Destroy(obj);
        }

        public static void UnSpawn(GameObject obj)
        {
            NetworkIdentity identity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (identity != null) Unspawn(identity);
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player)
        {
            if (conn?.identity != null)
            {
                Debug.LogWarning($"AddPlayerForConnection: {conn} already has a player");
                return false;
            }
            return ReplacePlayerForConnection(conn, player, true);
        }

        // Makes `player` the connection's player (spawning it, owned by conn, when not yet spawned).
        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, bool keepAuthority = false)
        {
            NetworkConnectionToClient client = conn as NetworkConnectionToClient;
            NetworkIdentity identity = player == null ? null : IdentityOf(player);
            if (client == null || identity == null || (identity.connectionToClient != null && identity.connectionToClient != client))
            {
                Debug.LogError($"ReplacePlayerForConnection: needs a client connection and a player object not owned by another");
                return false;
            }
            NetworkIdentity previous = client.identity;
            client.identity = identity;
            identity.connectionToClient = client;
            if (previous != null && previous != identity) previous.LoseLocalPlayer(!keepAuthority);
            if (!identity.serverStarted) SpawnIdentity(identity);
            else if (identity.clientStarted && client == localConnection) identity.GainLocalPlayer();
            return true;
        }

        public static void RemovePlayerForConnection(NetworkConnection conn, bool destroyServerObject)
        {
            if (conn?.identity == null) return;
            GameObject player = conn.identity.gameObject;
            conn.identity = null;
            if (destroyServerObject) Destroy(player);
            else UnSpawn(player);
        }

        public static void DestroyPlayerForConnection(NetworkConnectionToClient conn)
        {
            if (conn?.identity != null) Destroy(conn.identity.gameObject);
        }

        /// <summary>
        /// Only the flag is set in this stub; Mirror also spawns the server's objects for that
        /// connection when it has a player.
        /// </summary>
        public static void SetClientReady(NetworkConnectionToClient conn) => conn.isReady = true;

        // Disconnects every connection; the server handles each drop on the next frame.
        public static void DisconnectAll() => connections.Values.ToList().ForEach(conn => conn.Disconnect());

        // active becomes false first; then every spawned object gets its stop callbacks (non-scene ones are destroyed).
        public static void Shutdown()
        {
            active = false;
            foreach (NetworkIdentity identity in spawned.Values.OrderBy(i => i.netId).ToList())
            {
                bool sceneObject = identity.sceneId != 0;
                Unspawn(identity);
                if (!sceneObject && identity != null) UnityEngine.Object.Destroy(identity.gameObject);
            }
            List<NetworkConnectionToClient> open = connections.Values.ToList();
            ResetState();
            open.ForEach(conn => conn.Disconnect());
        }

        // Clears all state without callbacks.
        internal static void ResetState()
        {
            active = false;
            spawned.Values.ToList().ForEach(identity => identity.ResetState());
            spawned.Clear();
            connections.Clear();
            localConnection = null;
            s_handlers.Clear();
            port = 0;
        }

        internal static void SetLocalConnection(NetworkConnectionToClient conn)
        {
            localConnection = conn;
            connections[conn.connectionId] = conn;
        }

        internal static void RemoveLocalConnection()
        {
            if (localConnection == null) return;
            localConnection.isConnected = false;
            connections.Remove(localConnection.connectionId);
            localConnection = null;
        }

        // A remote game instance joining; refused (WasRefused) when the server is full, counting the host's own.
        internal static RemoteClient AcceptRemote(ushort joinPort)
        {
            if (!active || joinPort != port) return null;
            if (connections.Count >= maxConnections)
            {
                Debug.LogWarning($"Server full ({maxConnections} connections): connection refused");
                return new RemoteClient(-1);
            }
            RemoteClient client = new RemoteClient(s_nextConnectionId++);
            NetworkConnectionToClient conn = null;
            conn = new NetworkConnectionToClient(client.ConnectionId, "127.0.0.1",
                packet => NetworkLoop.ToClient(() => client.Receive(packet)),
                () =>
                {
                    client.IsConnected = false;
                    Dropped(conn);
                });
            client.Attach(conn);
            connections[conn.connectionId] = conn;
            NetworkLoop.ToServer(() =>
            {
                if (IsOpen(conn)) NetworkManager.singleton?.OnServerConnect(conn);
            });
            return client;
        }

        internal static void Receive(NetworkConnectionToClient conn, byte[] packet)
        {
            NetworkLoop.ToServer(() =>
            {
                if (!IsOpen(conn)) return;
                string name = MessagePacking.Open(packet, out NetworkReader reader);
                if (s_handlers.TryGetValue(name, out Action<NetworkConnection, NetworkReader> handler)) handler(conn, reader);
                else Debug.LogWarning($"NetworkServer: no handler for {name} from {conn}; message dropped");
            });
        }

        // The connection went away: next frame it leaves `connections` and the manager's OnServerDisconnect runs.
        internal static void Dropped(NetworkConnectionToClient conn)
        {
            NetworkLoop.ToServer(() =>
            {
                if (!active || connections.GetValueOrDefault(conn.connectionId) != conn) return;
                connections.Remove(conn.connectionId);
                if (conn == localConnection) localConnection = null;
                ManagerOrDefault(m => m.OnServerDisconnect(conn), () => DestroyPlayerForConnection(conn));
            });
        }

        // Stop callbacks (client side first when started); the object leaves `spawned` and its owner's player slot.
        internal static void Unspawn(NetworkIdentity identity, bool reset = true)
        {
            if (identity.clientStarted) NetworkClient.StopClientSide(identity);
            if (!identity.serverStarted) return;
            identity.serverStarted = false;
            spawned.Remove(identity.netId);
            identity.ForEach(b => b.OnStopServer());
            if (identity.connectionToClient?.identity == identity) identity.connectionToClient.identity = null;
            if (reset) identity.ResetState();
        }

        private static bool IsOpen(NetworkConnectionToClient conn) => active && conn.isConnected && connections.GetValueOrDefault(conn.connectionId) == conn;

        private static void ManagerOrDefault(Action<NetworkManager> withManager, Action without)
        {
            if (NetworkManager.singleton != null) withManager(NetworkManager.singleton);
            else without();
        }

        private static NetworkIdentity IdentityOf(GameObject obj)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            return identity != null ? identity : obj.AddComponent<NetworkIdentity>();
        }

        // OnStartServer; then, when the host's client is ready, the client start.
        private static void SpawnIdentity(NetworkIdentity identity)
        {
            identity.netId = s_nextNetId++;
            identity.isServer = true;
            identity.serverStarted = true;
            identity.RefreshBehaviours();
            spawned[identity.netId] = identity;
            identity.ForEach(b => b.OnStartServer());
            if (NetworkClient.isHostClient && NetworkClient.ready) NetworkClient.StartClientSide(identity);
        }

        private static int Depth(Transform transform) => transform.parent == null ? 0 : 1 + Depth(transform.parent);
    }
}
