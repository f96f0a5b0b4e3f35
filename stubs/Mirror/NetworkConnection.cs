// Stand-in for Mirror's NetworkConnection: one end of an in-process link; messages cross it as bytes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        public readonly int connectionId;
        public string address;
        public bool isReady;
        /// <summary>
        /// Starts true in this stub; Mirror starts it false until an authenticator accepts the
        /// connection, or until the manager sets it when there is none.
        /// </summary>
        public bool isAuthenticated = true;

        // Hands a packet to the other end (queued there); closes the link (the other end hears of it next frame).
        internal readonly Action<byte[]> deliver;
        internal readonly Action close;

        internal NetworkConnection(int connectionId, string address, Action<byte[]> deliver, Action close)
        {
            this.connectionId = connectionId;
            this.address = address;
            this.deliver = deliver;
            this.close = close;
        }

        public NetworkIdentity identity { get; internal set; }
        public bool isConnected { get; internal set; } = true;

        /// <summary>
        /// channelId is ignored here; Mirror passes it on to the transport.
        /// </summary>
        public void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            byte[] packet = MessagePacking.Pack(message);
            if (!isConnected) UnityEngine.Debug.LogWarning($"{this}: not connected, {typeof(T).Name} dropped");
            SendPacket(packet);
        }

        public void Disconnect()
        {
            if (!isConnected) return;
            isConnected = false;
            isReady = false;
            close();
        }

        public override string ToString() => $"connection({connectionId})";

        internal void SendPacket(byte[] packet)
        {
            if (isConnected) deliver(packet);
        }
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
        internal NetworkConnectionToClient(int connectionId, string address, Action<byte[]> deliver, Action close)
            : base(connectionId, address, deliver, close) { }
    }

    public class NetworkConnectionToServer : NetworkConnection
    {
        internal NetworkConnectionToServer(string address, Action<byte[]> deliver, Action close)
            : base(0, address, deliver, close) { }
    }

    // A packet is the message type's full name followed by the payload Writer<T>.write produced.
    internal static class MessagePacking
    {
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static byte[] Pack<T>(T message) where T : struct, NetworkMessage
        {
            if (Writer<T>.write == null) throw new InvalidOperationException($"No writer for message {typeof(T).FullName}: Writer<T>.write is not set");
            s_types[typeof(T).FullName] = typeof(T);
            NetworkWriter writer = new NetworkWriter();
            writer.WriteString(typeof(T).FullName);
            Writer<T>.write(writer, message);
            return writer.ToArray();
        }

        public static T Unpack<T>(NetworkReader reader) where T : struct, NetworkMessage
        {
            if (Reader<T>.read == null) throw new InvalidOperationException($"No reader for message {typeof(T).FullName}: Reader<T>.read is not set");
            return Reader<T>.read(reader);
        }

        // The packet's type name; `reader` is left on the payload.
        public static string Open(byte[] packet, out NetworkReader reader)
        {
            reader = new NetworkReader(packet);
            return reader.ReadString();
        }

        public static (Type type, byte[] payload) Split(byte[] packet)
        {
            string name = Open(packet, out NetworkReader reader);
            return (s_types.GetValueOrDefault(name), reader.ReadBytesSegment(reader.Remaining).ToArray());
        }

        public static IEnumerable<T> Decode<T>(List<(Type type, byte[] payload)> received) where T : struct, NetworkMessage
        {
            return received.Where(r => r.type == typeof(T)).Select(r => Unpack<T>(new NetworkReader(r.payload))).ToList();
        }
    }
}
