// Stand-in for Mirror's NetworkClient: the local client, either the host's own or one joined to a RemoteServer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class NetworkClient
    {
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        private static readonly Dictionary<string, Action<NetworkReader>> s_handlers = new Dictionary<string, Action<NetworkReader>>();
        private static bool s_host;

        public static bool active { get; private set; }
        public static bool isConnected { get; private set; }
        public static bool ready { get; private set; }
        public static NetworkConnection connection { get; private set; }
        public static bool isHostClient => active && s_host;

        // Replaces the handler registered for T, if any.
        public static void RegisterHandler<T>(Action<T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
        {
            // requireAuthentication is ignored here and an earlier handler is replaced silently;
            // Mirror disconnects an unauthenticated connection when such a handler gets a message,
            // and it warns when a handler is replaced.
            s_handlers[typeof(T).FullName] = reader => handler(MessagePacking.Unpack<T>(reader));
        }

        public static void UnregisterHandler<T>() where T : struct, NetworkMessage => s_handlers.Remove(typeof(T).FullName);

        public static void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            if (connection != null && isConnected)
            {
                connection.Send(message, channelId);
                return;
            }
            // Packing here throws for a message type with no Writer<T>.write even when the client
            // is not connected; Mirror's Weaver generates writers at build time, and its Send does
            // not serialize while unconnected.
            MessagePacking.Pack(message);
            Debug.LogError($"NetworkClient.Send({typeof(T).Name}): not connected");
        }

        // Host: every spawned object gets its client start at once. Pure client: ReadyMessage to the server.
        public static bool Ready()
        {
            if (ready || connection == null)
            {
                Debug.LogWarning("NetworkClient.Ready: already ready or not connected");
                return false;
            }
            ready = true;
            connection.isReady = true;
            if (!s_host)
            {
                connection.Send(new ReadyMessage());
                return true;
            }
            foreach (NetworkIdentity identity in NetworkServer.spawned.Values.OrderBy(i => i.netId).ToList())
            {
                if (!identity.clientStarted) StartClientSide(identity);
            }
            return true;
        }

        // Closes the link; next frame the manager runs OnClientDisconnect, then StopClient.
        public static void Disconnect() => connection?.Disconnect();

        // Stops the client side of every object and clears all client state (no manager callbacks).
        public static void Shutdown()
        {
            foreach (NetworkIdentity identity in spawned.Values.OrderBy(i => i.netId).ToList())
            {
                if (identity != null && identity.clientStarted) StopClientSide(identity);
            }
            if (s_host) NetworkServer.RemoveLocalConnection();
            NetworkConnection closing = connection;
            ResetState();
            closing?.Disconnect();
        }

        internal static void ResetState()
        {
            spawned.Clear();
            s_handlers.Clear();
            connection = null;
            active = false;
            isConnected = false;
            ready = false;
            s_host = false;
        }

        // The host's own client: both ends of connection 0 live in this process.
        internal static void ConnectHost()
        {
            Begin();
            s_host = true;
            NetworkConnectionToServer toServer = null;
            NetworkConnectionToClient toClient = null;
            toServer = new NetworkConnectionToServer("localhost", packet => NetworkServer.Receive(toClient, packet), () => CloseBoth(toServer, toClient));
            toClient = new NetworkConnectionToClient(0, "localhost", packet => Receive(toServer, packet), () => CloseBoth(toServer, toClient));
            NetworkServer.SetLocalConnection(toClient);
            connection = toServer;
            isConnected = true;
        }

        // A pure client: next frame it is connected to the RemoteServer listening on `port`, or refused.
        // Listeners are on this machine, so only this machine's addresses reach them.
        internal static void Connect(string address, ushort port)
        {
            Begin();
            Debug.Log($"Client connecting to {address}:{port}");
            bool thisMachine = address is "127.0.0.1" or "::1" || address.Equals("localhost", StringComparison.OrdinalIgnoreCase);
            RemoteServer server = thisMachine ? InProcessNetwork.FindRemoteServer(port) : null;
            NetworkConnectionToServer toServer = server?.Accept(address);
            connection = toServer;
            NetworkLoop.ToClient(() =>
            {
                if (!active || connection != toServer) return;
                if (toServer == null) Debug.LogWarning($"Client: connection to {address}:{port} refused (nothing listens there)");
                if (toServer == null || !toServer.isConnected)
                {
                    ClientDropped();
                    return;
                }
                isConnected = true;
                NetworkManager.singleton?.ClientConnected();
            });
        }

        internal static void Receive(NetworkConnectionToServer from, byte[] packet)
        {
            NetworkLoop.ToClient(() =>
            {
                if (!active || connection != from) return;
                string name = MessagePacking.Open(packet, out NetworkReader reader);
                if (s_handlers.TryGetValue(name, out Action<NetworkReader> handler)) handler(reader);
                else Debug.LogWarning($"NetworkClient: no handler for {name}; message dropped");
            });
        }

        // The server side went away: next frame the manager runs OnClientDisconnect, then StopClient.
        internal static void Dropped(NetworkConnectionToServer from)
        {
            NetworkLoop.ToClient(() =>
            {
                if (active && connection == from) ClientDropped();
            });
        }

        // Host side: OnStartClient (isLocalPlayer already set), then OnStartAuthority and OnStartLocalPlayer.
        internal static void StartClientSide(NetworkIdentity identity)
        {
            NetworkConnectionToClient local = NetworkServer.localConnection;
            identity.isClient = true;
            identity.isOwned = local != null && identity.connectionToClient == local;
            identity.isLocalPlayer = identity.isOwned && local.identity == identity;
            identity.clientStarted = true;
            spawned[identity.netId] = identity;
            identity.ForEach(b => b.TakeSyncVarSnapshot());
            identity.ForEach(b => b.OnStartClient());
            if (identity.isOwned) identity.ForEach(b => b.OnStartAuthority());
            if (identity.isLocalPlayer) identity.ForEach(b => b.OnStartLocalPlayer());
        }

        // OnStopLocalPlayer (for the local player), then OnStopClient.
        internal static void StopClientSide(NetworkIdentity identity)
        {
            identity.clientStarted = false;
            if (identity.isLocalPlayer) identity.ForEach(b => b.OnStopLocalPlayer());
            identity.ForEach(b => b.OnStopClient());
            if (spawned.GetValueOrDefault(identity.netId) == identity) spawned.Remove(identity.netId);
            identity.isClient = false;
            identity.isLocalPlayer = false;
            identity.isOwned = false;
        }

        private static void Begin()
        {
            NetworkLoop.Ensure();
            Shutdown();
            active = true;
        }

        // Either end of the host's link closing drops both sides (next frame).
        private static void CloseBoth(NetworkConnectionToServer toServer, NetworkConnectionToClient toClient)
        {
            toServer.isConnected = false;
            toClient.isConnected = false;
            NetworkServer.Dropped(toClient);
            Dropped(toServer);
        }

        private static void ClientDropped()
        {
            isConnected = false;
            if (NetworkManager.singleton != null) NetworkManager.singleton.ClientDisconnected();
            else Shutdown();
        }
    }
}
