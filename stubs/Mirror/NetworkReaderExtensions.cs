// Stand-in for Mirror's NetworkReaderExtensions: the reads matching NetworkWriterExtensions.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public static class NetworkReaderExtensions
    {
        public static byte ReadByte(this NetworkReader reader) => Span(reader, 1)[0];
        public static sbyte ReadSByte(this NetworkReader reader) => (sbyte)reader.ReadByte();
        public static char ReadChar(this NetworkReader reader) => (char)reader.ReadUShort();
        public static bool ReadBool(this NetworkReader reader) => reader.ReadByte() != 0;
        public static ushort ReadUShort(this NetworkReader reader) => BinaryPrimitives.ReadUInt16LittleEndian(Span(reader, 2));
        public static short ReadShort(this NetworkReader reader) => BinaryPrimitives.ReadInt16LittleEndian(Span(reader, 2));
        public static uint ReadUInt(this NetworkReader reader) => BinaryPrimitives.ReadUInt32LittleEndian(Span(reader, 4));
        public static int ReadInt(this NetworkReader reader) => BinaryPrimitives.ReadInt32LittleEndian(Span(reader, 4));
        public static ulong ReadULong(this NetworkReader reader) => BinaryPrimitives.ReadUInt64LittleEndian(Span(reader, 8));
        public static long ReadLong(this NetworkReader reader) => BinaryPrimitives.ReadInt64LittleEndian(Span(reader, 8));
        public static float ReadFloat(this NetworkReader reader) => BinaryPrimitives.ReadSingleLittleEndian(Span(reader, 4));
        public static double ReadDouble(this NetworkReader reader) => BinaryPrimitives.ReadDoubleLittleEndian(Span(reader, 8));
        public static decimal ReadDecimal(this NetworkReader reader) => new decimal(new[] { reader.ReadInt(), reader.ReadInt(), reader.ReadInt(), reader.ReadInt() });
        public static Guid ReadGuid(this NetworkReader reader) => new Guid(Span(reader, 16));

        public static string ReadString(this NetworkReader reader)
        {
            ushort size = reader.ReadUShort();
            // This stub reads any length the 16-bit prefix allows; Mirror throws when a string
            // exceeds its maximum string length.
            return size == 0 ? null : Encoding.UTF8.GetString(Span(reader, size - 1));
        }

        public static byte[] ReadBytesAndSize(this NetworkReader reader)
        {
            ArraySegment<byte> segment = reader.ReadBytesAndSizeSegment();
            return segment.Array == null ? null : segment.ToArray();
        }

        // The segment points into the reader's buffer (no copy).
        public static ArraySegment<byte> ReadBytesAndSizeSegment(this NetworkReader reader)
        {
            uint size = reader.ReadUInt();
            return size == 0 ? default : reader.ReadBytesSegment(checked((int)(size - 1)));
        }

        public static Vector2 ReadVector2(this NetworkReader reader) => new Vector2(reader.ReadFloat(), reader.ReadFloat());
        public static Vector3 ReadVector3(this NetworkReader reader) => new Vector3(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Vector4 ReadVector4(this NetworkReader reader) => new Vector4(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Vector2Int ReadVector2Int(this NetworkReader reader) => new Vector2Int(reader.ReadInt(), reader.ReadInt());
        public static Vector3Int ReadVector3Int(this NetworkReader reader) => new Vector3Int(reader.ReadInt(), reader.ReadInt(), reader.ReadInt());
        public static Color ReadColor(this NetworkReader reader) => new Color(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Color32 ReadColor32(this NetworkReader reader) => new Color32(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
        public static Quaternion ReadQuaternion(this NetworkReader reader) => new Quaternion(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Rect ReadRect(this NetworkReader reader) => new Rect(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Plane ReadPlane(this NetworkReader reader) => new Plane(reader.ReadVector3(), reader.ReadFloat());
        public static Ray ReadRay(this NetworkReader reader) => new Ray(reader.ReadVector3(), reader.ReadVector3());

        public static Matrix4x4 ReadMatrix4x4(this NetworkReader reader) => new Matrix4x4
        {
            m00 = reader.ReadFloat(), m01 = reader.ReadFloat(), m02 = reader.ReadFloat(), m03 = reader.ReadFloat(),
            m10 = reader.ReadFloat(), m11 = reader.ReadFloat(), m12 = reader.ReadFloat(), m13 = reader.ReadFloat(),
            m20 = reader.ReadFloat(), m21 = reader.ReadFloat(), m22 = reader.ReadFloat(), m23 = reader.ReadFloat(),
            m30 = reader.ReadFloat(), m31 = reader.ReadFloat(), m32 = reader.ReadFloat(), m33 = reader.ReadFloat()
        };

        public static Vector2? ReadVector2Nullable(this NetworkReader reader) => reader.ReadBool() ? reader.ReadVector2() : null;
        public static Vector3? ReadVector3Nullable(this NetworkReader reader) => reader.ReadBool() ? reader.ReadVector3() : null;
        public static Vector4? ReadVector4Nullable(this NetworkReader reader) => reader.ReadBool() ? reader.ReadVector4() : null;
        public static Color? ReadColorNullable(this NetworkReader reader) => reader.ReadBool() ? reader.ReadColor() : null;
        public static Color32? ReadColor32Nullable(this NetworkReader reader) => reader.ReadBool() ? reader.ReadColor32() : null;
        public static Quaternion? ReadQuaternionNullable(this NetworkReader reader) => reader.ReadBool() ? reader.ReadQuaternion() : null;

        // netIds are looked up among spawned objects (server side first, then client side); unknown ones read as null.
        public static NetworkIdentity ReadNetworkIdentity(this NetworkReader reader) => FindSpawned(reader.ReadUInt());
        public static Transform ReadTransform(this NetworkReader reader) => reader.ReadNetworkIdentity()?.transform;
        public static GameObject ReadGameObject(this NetworkReader reader) => reader.ReadNetworkIdentity()?.gameObject;

        public static NetworkBehaviour ReadNetworkBehaviour(this NetworkReader reader)
        {
            NetworkBehaviour.NetworkBehaviourSyncVar value = reader.ReadNetworkBehaviourSyncVar();
            NetworkBehaviour[] behaviours = FindSpawned(value.netId)?.NetworkBehaviours;
            // An index past the object's behaviours gives null in this stub; Mirror indexes the
            // NetworkBehaviours array without that check.
            return behaviours != null && value.componentIndex < behaviours.Length ? behaviours[value.componentIndex] : null;
        }

        public static NetworkBehaviour.NetworkBehaviourSyncVar ReadNetworkBehaviourSyncVar(this NetworkReader reader)
        {
            uint netId = reader.ReadUInt();
            return new NetworkBehaviour.NetworkBehaviourSyncVar(netId, netId == 0 ? 0 : reader.ReadByte());
        }

        public static Uri ReadUri(this NetworkReader reader)
        {
            string text = reader.ReadString();
            // Only a null string gives null here; Mirror also returns null for an empty or
            // whitespace string, where new Uri would throw.
            return text == null ? null : new Uri(text);
        }

        public static T[] ReadArray<T>(this NetworkReader reader) => reader.ReadList<T>()?.ToArray();

        public static List<T> ReadList<T>(this NetworkReader reader)
        {
            int count = reader.ReadInt();
            if (count < -1) throw new InvalidDataException($"NetworkReader: bad element count {count}");
            if (count == -1) return null;
            List<T> list = new List<T>(Math.Min(count, 1024));
            for (int i = 0; i < count; i++)
            {
                list.Add(reader.Read<T>());
            }
            return list;
        }

        private static ReadOnlySpan<byte> Span(NetworkReader reader, int count) => reader.ReadBytesSegment(count).AsSpan();

        private static NetworkIdentity FindSpawned(uint netId)
        {
            if (netId == 0) return null;
            if (NetworkServer.spawned.TryGetValue(netId, out NetworkIdentity identity) && identity != null) return identity;
            return NetworkClient.spawned.TryGetValue(netId, out identity) && identity != null ? identity : null;
        }
    }
}
