// Stand-in for the transport layer: an in-process registry of listeners plus remote game instances for tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class InProcessNetwork
    {
        private static readonly Dictionary<ushort, RemoteServer> s_servers = new Dictionary<ushort, RemoteServer>();

        // Another game instance joining the NetworkServer listening on `port` (null when none listens there).
        public static RemoteClient Connect(ushort port) => NetworkServer.AcceptRemote(port);

        // Plays a remote server that a client-only run can connect to.
        public static RemoteServer Listen(ushort port)
        {
            if (IsPortTaken(port)) throw new InvalidOperationException($"InProcessNetwork.Listen: port {port} is already in use");
            NetworkLoop.Ensure();
            return s_servers[port] = new RemoteServer(port);
        }

        // Clears everything (also on Engine.Resetting): server/client state, handlers, queues, listeners, singleton.
        public static void Reset()
        {
            NetworkLoop.Clear();
            NetworkClient.ResetState();
            NetworkServer.ResetState();
            s_servers.Values.ToList().ForEach(server => server.IsListening = false);
            s_servers.Clear();
            NetworkManager.ResetStatics();
            Transport.active = null;
        }

        internal static bool IsPortTaken(ushort port) => s_servers.ContainsKey(port) || (NetworkServer.active && NetworkServer.port == port);
        internal static RemoteServer FindRemoteServer(ushort port) => s_servers.GetValueOrDefault(port);

        internal static void Unregister(RemoteServer server)
        {
            if (FindRemoteServer(server.Port) == server) s_servers.Remove(server.Port);
        }
    }

    // A game instance joined to this process's server; what the server sends it lands in Received.
    public sealed class RemoteClient
    {
        private NetworkConnectionToClient _connection;

        internal RemoteClient(int connectionId)
        {
            ConnectionId = connectionId;
            WasRefused = connectionId < 0;
            IsConnected = !WasRefused;
        }

        public int ConnectionId { get; }
        public bool IsConnected { get; internal set; }
        public bool WasRefused { get; }
        public List<(Type type, byte[] payload)> Received { get; } = new List<(Type type, byte[] payload)>();

        public IEnumerable<T> ReceivedOf<T>() where T : struct, NetworkMessage => MessagePacking.Decode<T>(Received);

        public void Send<T>(T message) where T : struct, NetworkMessage
        {
            byte[] packet = MessagePacking.Pack(message);
            if (IsConnected) NetworkServer.Receive(_connection, packet);
            else Debug.LogWarning($"RemoteClient {ConnectionId}: not connected, {typeof(T).Name} dropped");
        }

        // The server's OnServerDisconnect runs next frame.
        public void Disconnect()
        {
            _connection?.Disconnect();
            IsConnected = false;
        }

        internal void Attach(NetworkConnectionToClient connection) => _connection = connection;
        internal void Receive(byte[] packet) => Received.Add(MessagePacking.Split(packet));
    }

    // A remote server for a client-only run: records what clients send, can send to them or drop them.
    public sealed class RemoteServer
    {
        private int _nextConnectionId = 1;

        internal RemoteServer(ushort port) => Port = port;

        public ushort Port { get; }
        public bool IsListening { get; internal set; } = true;
        public List<NetworkConnectionToClient> Connections { get; } = new List<NetworkConnectionToClient>();
        public List<(Type type, byte[] payload)> Received { get; } = new List<(Type type, byte[] payload)>();

        public IEnumerable<T> ReceivedOf<T>() where T : struct, NetworkMessage => MessagePacking.Decode<T>(Received);

        // To every connected client.
        public void Send<T>(T message) where T : struct, NetworkMessage
        {
            byte[] packet = MessagePacking.Pack(message);
            Connections.ForEach(conn => conn.SendPacket(packet));
        }

        // Drops every client: next frame their manager runs OnClientDisconnect, then StopClient.
        public void Disconnect() => Connections.ToList().ForEach(conn => conn.Disconnect());

        public void Stop()
        {
            Disconnect();
            IsListening = false;
            InProcessNetwork.Unregister(this);
        }

        internal NetworkConnectionToServer Accept(string address)
        {
            NetworkConnectionToServer toServer = null;
            NetworkConnectionToClient toClient = null;
            toServer = new NetworkConnectionToServer(address,
                packet => NetworkLoop.ToServer(() => Received.Add(MessagePacking.Split(packet))),
                () => toClient.isConnected = false);
            toClient = new NetworkConnectionToClient(_nextConnectionId++, address,
                packet => NetworkClient.Receive(toServer, packet),
                () =>
                {
                    toServer.isConnected = false;
                    NetworkClient.Dropped(toServer);
                });
            Connections.Add(toClient);
            return toServer;
        }
    }
}
