// Stand-in for Mirror's NetworkWriterExtensions: little-endian writes of primitives, Unity structs and references.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public static class NetworkWriterExtensions
    {
        public static void WriteByte(this NetworkWriter writer, byte value) => writer.Take(1)[0] = value;
        public static void WriteSByte(this NetworkWriter writer, sbyte value) => writer.WriteByte((byte)value);
        public static void WriteChar(this NetworkWriter writer, char value) => writer.WriteUShort(value);
        public static void WriteBool(this NetworkWriter writer, bool value) => writer.WriteByte((byte)(value ? 1 : 0));
        public static void WriteUShort(this NetworkWriter writer, ushort value) => BinaryPrimitives.WriteUInt16LittleEndian(writer.Take(2), value);
        public static void WriteShort(this NetworkWriter writer, short value) => BinaryPrimitives.WriteInt16LittleEndian(writer.Take(2), value);
        public static void WriteUInt(this NetworkWriter writer, uint value) => BinaryPrimitives.WriteUInt32LittleEndian(writer.Take(4), value);
        public static void WriteInt(this NetworkWriter writer, int value) => BinaryPrimitives.WriteInt32LittleEndian(writer.Take(4), value);
        public static void WriteULong(this NetworkWriter writer, ulong value) => BinaryPrimitives.WriteUInt64LittleEndian(writer.Take(8), value);
        public static void WriteLong(this NetworkWriter writer, long value) => BinaryPrimitives.WriteInt64LittleEndian(writer.Take(8), value);
        public static void WriteFloat(this NetworkWriter writer, float value) => BinaryPrimitives.WriteSingleLittleEndian(writer.Take(4), value);
        public static void WriteDouble(this NetworkWriter writer, double value) => BinaryPrimitives.WriteDoubleLittleEndian(writer.Take(8), value);
        public static void WriteDecimal(this NetworkWriter writer, decimal value) => Array.ForEach(decimal.GetBits(value), writer.WriteInt);
        public static void WriteGuid(this NetworkWriter writer, Guid value) => value.TryWriteBytes(writer.Take(16));

        // ushort prefix: 0 for null, else UTF8 byte count + 1.
        public static void WriteString(this NetworkWriter writer, string value)
        {
            byte[] bytes = value == null ? null : Encoding.UTF8.GetBytes(value);
            if (bytes != null && bytes.Length >= ushort.MaxValue) throw new ArgumentException($"WriteString: string too long ({bytes.Length} bytes)");
            writer.WriteUShort((ushort)(bytes == null ? 0 : bytes.Length + 1));
            if (bytes != null) writer.WriteBytes(bytes, 0, bytes.Length);
        }

        // uint prefix: 0 for null, else count + 1.
        public static void WriteBytesAndSize(this NetworkWriter writer, byte[] value)
        {
            writer.WriteBytesAndSizeSegment(value == null ? default : new ArraySegment<byte>(value));
        }

        public static void WriteBytesAndSizeSegment(this NetworkWriter writer, ArraySegment<byte> value)
        {
            writer.WriteUInt(value.Array == null ? 0 : (uint)value.Count + 1);
            if (value.Array != null) writer.WriteBytes(value.Array, value.Offset, value.Count);
        }

        public static void WriteVector2(this NetworkWriter writer, Vector2 value) => Floats(writer, value.x, value.y);
        public static void WriteVector3(this NetworkWriter writer, Vector3 value) => Floats(writer, value.x, value.y, value.z);
        public static void WriteVector4(this NetworkWriter writer, Vector4 value) => Floats(writer, value.x, value.y, value.z, value.w);
        public static void WriteColor(this NetworkWriter writer, Color value) => Floats(writer, value.r, value.g, value.b, value.a);
        public static void WriteQuaternion(this NetworkWriter writer, Quaternion value) => Floats(writer, value.x, value.y, value.z, value.w);
        public static void WriteRect(this NetworkWriter writer, Rect value) => Floats(writer, value.x, value.y, value.width, value.height);
        public static void WritePlane(this NetworkWriter writer, Plane value) => Floats(writer, value.normal.x, value.normal.y, value.normal.z, value.distance);
        public static void WriteRay(this NetworkWriter writer, Ray value) => Floats(writer, value.origin.x, value.origin.y, value.origin.z, value.direction.x, value.direction.y, value.direction.z);
        public static void WriteVector2Int(this NetworkWriter writer, Vector2Int value) => Array.ForEach(new[] { value.x, value.y }, writer.WriteInt);
        public static void WriteVector3Int(this NetworkWriter writer, Vector3Int value) => Array.ForEach(new[] { value.x, value.y, value.z }, writer.WriteInt);
        public static void WriteColor32(this NetworkWriter writer, Color32 value) => writer.WriteBytes(new[] { value.r, value.g, value.b, value.a }, 0, 4);

        public static void WriteMatrix4x4(this NetworkWriter writer, Matrix4x4 m) => Floats(writer,
            m.m00, m.m01, m.m02, m.m03, m.m10, m.m11, m.m12, m.m13, m.m20, m.m21, m.m22, m.m23, m.m30, m.m31, m.m32, m.m33);

        public static void WriteVector2Nullable(this NetworkWriter writer, Vector2? value) => Nullable(writer, value, WriteVector2);
        public static void WriteVector3Nullable(this NetworkWriter writer, Vector3? value) => Nullable(writer, value, WriteVector3);
        public static void WriteVector4Nullable(this NetworkWriter writer, Vector4? value) => Nullable(writer, value, WriteVector4);
        public static void WriteColorNullable(this NetworkWriter writer, Color? value) => Nullable(writer, value, WriteColor);
        public static void WriteColor32Nullable(this NetworkWriter writer, Color32? value) => Nullable(writer, value, WriteColor32);
        public static void WriteQuaternionNullable(this NetworkWriter writer, Quaternion? value) => Nullable(writer, value, WriteQuaternion);

        // References travel as the netId of their spawned NetworkIdentity (0 for null or unspawned).
        public static void WriteNetworkIdentity(this NetworkWriter writer, NetworkIdentity value) => writer.WriteUInt(value == null ? 0 : value.netId);
        /// <summary>
        /// A transform with no NetworkIdentity is written as netId 0 without any message in this
        /// stub, while Mirror logs a warning that the object has no NetworkIdentity before writing
        /// the same 0.
        /// </summary>
        public static void WriteTransform(this NetworkWriter writer, Transform value) => writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());
        /// <summary>
        /// A GameObject with no NetworkIdentity is written as netId 0 without any message in this
        /// stub, while Mirror logs a warning about syncing a GameObject that isn't networked and
        /// then writes 0.
        /// </summary>
        public static void WriteGameObject(this NetworkWriter writer, GameObject value) => writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());
        public static void WriteUri(this NetworkWriter writer, Uri value) => writer.WriteString(value?.ToString());

        // netId, then (when not 0) the component's index among its identity's behaviours.
        public static void WriteNetworkBehaviour(this NetworkWriter writer, NetworkBehaviour value)
        {
            uint netId = value == null ? 0 : value.netId;
            writer.WriteNetworkBehaviourSyncVar(new NetworkBehaviour.NetworkBehaviourSyncVar(netId, netId == 0 ? 0 : value.ComponentIndex));
        }

        public static void WriteNetworkBehaviourSyncVar(this NetworkWriter writer, NetworkBehaviour.NetworkBehaviourSyncVar value)
        {
            writer.WriteUInt(value.netId);
            if (value.netId != 0) writer.WriteByte(value.componentIndex);
        }

        // int count prefix, -1 for null; each element goes through Writer<T>.write.
        public static void WriteArray<T>(this NetworkWriter writer, T[] array) => Sequence(writer, array, array?.Length ?? -1);
        public static void WriteList<T>(this NetworkWriter writer, List<T> list) => Sequence(writer, list, list?.Count ?? -1);

        private static void Sequence<T>(NetworkWriter writer, IEnumerable<T> items, int count)
        {
            writer.WriteInt(count);
            if (items == null) return;
            foreach (T item in items)
            {
                writer.Write(item);
            }
        }

        private static void Floats(NetworkWriter writer, params float[] values) => Array.ForEach(values, writer.WriteFloat);

        private static void Nullable<T>(NetworkWriter writer, T? value, Action<NetworkWriter, T> write) where T : struct
        {
            writer.WriteBool(value.HasValue);
            if (value.HasValue) write(writer, value.Value);
        }
    }
}
