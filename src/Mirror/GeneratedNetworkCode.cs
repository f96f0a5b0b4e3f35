/*
 * Converts every network message, enum and small data type listed here to and from bytes, and
 * registers those converters so generic Mirror code can look them up by type. Each _Write_ method
 * appends a value's fields to a NetworkWriter in a fixed order. Its matching _Read_ method takes
 * them back out of a NetworkReader in the same order and builds a new instance. Nested types are
 * handled by calling their own helpers, so a message's bytes are just its fields' bytes laid end
 * to end. InitReadWriters runs before the first scene loads and stores each converter in the
 * static Writer<T>.write and Reader<T>.read slots, and any generic send or receive of these types
 * depends on that step having run.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// The class has no fields, so the only state any of these methods touch is the reader or
    /// writer passed in. The one shared state is the Writer&lt;T&gt; and Reader&lt;T&gt; slots that
    /// InitReadWriters fills.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public static class GeneratedNetworkCode
    {
        /// <summary>
        /// ReadyMessage has no serialized fields, so this reads nothing and returns a default
        /// instance. The reader's position is the same after the call as before it, which matters
        /// when several values are read one after another from one buffer.
        /// </summary>
        public static global::Mirror.ReadyMessage _Read_Mirror_002EReadyMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.ReadyMessage {
            };
        }

        /// <summary>
        /// Writes no bytes, matching the reader above. If a field is ever added to ReadyMessage,
        /// this method and _Read_Mirror_002EReadyMessage must both gain it at the same position, or
        /// the receiver will take the following bytes as the wrong data.
        /// </summary>
        public static void _Write_Mirror_002EReadyMessage(global::Mirror.NetworkWriter writer, global::Mirror.ReadyMessage value) {
        }

        /// <summary>
        /// NotReadyMessage has the same empty layout as ReadyMessage and AddPlayerMessage, so
        /// nothing in its body tells these three types apart; which type is read depends only on
        /// which reader the caller picks.
        /// </summary>
        public static global::Mirror.NotReadyMessage _Read_Mirror_002ENotReadyMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.NotReadyMessage {
            };
        }

        /// <summary>
        /// Zero bytes are written, which keeps this symmetric with _Read_Mirror_002ENotReadyMessage
        /// consuming zero bytes.
        /// </summary>
        public static void _Write_Mirror_002ENotReadyMessage(global::Mirror.NetworkWriter writer, global::Mirror.NotReadyMessage value) {
        }

        /// <summary>
        /// AddPlayerMessage carries no fields through this pair, so a sender cannot attach data to
        /// it here, and the receiver always gets a fresh default instance.
        /// </summary>
        public static global::Mirror.AddPlayerMessage _Read_Mirror_002EAddPlayerMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.AddPlayerMessage {
            };
        }

        /// <summary>
        /// Empty write that pairs with the empty read above.
        /// </summary>
        public static void _Write_Mirror_002EAddPlayerMessage(global::Mirror.NetworkWriter writer, global::Mirror.AddPlayerMessage value) {
        }

        /// <summary>
        /// Reads the scene name string, then the operation as one byte, then the customHandling
        /// flag. C# evaluates object-initializer assignments from top to bottom, so the written
        /// order of these lines is the read order and must match _Write_Mirror_002ESceneMessage.
        /// </summary>
        public static global::Mirror.SceneMessage _Read_Mirror_002ESceneMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.SceneMessage {
                sceneName = reader.ReadString(),
                sceneOperation = _Read_Mirror_002ESceneOperation(reader),
                customHandling = reader.ReadBool()
            };
        }

        /// <summary>
        /// SceneOperation travels as a single byte, while every other enum in this file goes as an
        /// int. The cast does not restrict the byte to named members: a byte of 7 comes back as
        /// (SceneOperation)7 whether or not a member has that value.
        /// </summary>
        public static global::Mirror.SceneOperation _Read_Mirror_002ESceneOperation(global::Mirror.NetworkReader reader) {
            return (global::Mirror.SceneOperation)reader.ReadByte();
        }

        /// <summary>
        /// Writes string, byte-sized operation, then bool, in the same order the reader expects. If
        /// two of these lines were swapped on one side only, the receiver would take part of the
        /// name string as the operation, and every field after it would be misaligned.
        /// </summary>
        public static void _Write_Mirror_002ESceneMessage(global::Mirror.NetworkWriter writer, global::Mirror.SceneMessage value) {
            writer.WriteString(value.sceneName);
            _Write_Mirror_002ESceneOperation(writer, value.sceneOperation);
            writer.WriteBool(value.customHandling);
        }

        /// <summary>
        /// The value is narrowed to byte before writing. If the enum's underlying type is wider
        /// than byte, a value above 255 keeps only its low 8 bits in an unchecked context; for
        /// example, 300 would be written as 44. Values must therefore stay within 0 to 255 to
        /// round-trip.
        /// </summary>
        public static void _Write_Mirror_002ESceneOperation(global::Mirror.NetworkWriter writer, global::Mirror.SceneOperation value) {
            writer.WriteByte((byte)value);
        }

        /// <summary>
        /// Layout is netId, componentIndex, functionHash and then payload as a size-prefixed byte
        /// segment. componentIndex is a byte, so it can only address indexes 0 to 255. Because
        /// payload is last, its own length prefix marks where this message's bytes end.
        /// </summary>
        public static global::Mirror.CommandMessage _Read_Mirror_002ECommandMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.CommandMessage {
                netId = reader.ReadUInt(),
                componentIndex = reader.ReadByte(),
                functionHash = reader.ReadInt(),
                payload = reader.ReadBytesAndSizeSegment()
            };
        }

        /// <summary>
        /// Mirrors _Read_Mirror_002ECommandMessage field for field. RpcMessage uses exactly the
        /// same four-field layout, so the same bytes decode as either type; only the reader the
        /// caller chooses decides which one it is.
        /// </summary>
        public static void _Write_Mirror_002ECommandMessage(global::Mirror.NetworkWriter writer, global::Mirror.CommandMessage value) {
            writer.WriteUInt(value.netId);
            writer.WriteByte(value.componentIndex);
            writer.WriteInt(value.functionHash);
            writer.WriteBytesAndSizeSegment(value.payload);
        }

        /// <summary>
        /// Identical sequence to the command reader: uint netId, byte componentIndex, int
        /// functionHash, then the size-prefixed payload segment.
        /// </summary>
        public static global::Mirror.RpcMessage _Read_Mirror_002ERpcMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.RpcMessage {
                netId = reader.ReadUInt(),
                componentIndex = reader.ReadByte(),
                functionHash = reader.ReadInt(),
                payload = reader.ReadBytesAndSizeSegment()
            };
        }

        /// <summary>
        /// Write order must match _Read_Mirror_002ERpcMessage. netId and functionHash are a uint
        /// and an int, so swapping them would not break parsing; the values would be exchanged
        /// without any error.
        /// </summary>
        public static void _Write_Mirror_002ERpcMessage(global::Mirror.NetworkWriter writer, global::Mirror.RpcMessage value) {
            writer.WriteUInt(value.netId);
            writer.WriteByte(value.componentIndex);
            writer.WriteInt(value.functionHash);
            writer.WriteBytesAndSizeSegment(value.payload);
        }

        /// <summary>
        /// Reads nine fields in order: netId, the isLocalPlayer and isOwner flags, a ulong sceneId,
        /// a Guid assetId, position, rotation, scale, and last the size-prefixed payload. Because
        /// position and scale are both Vector3 and the two flags are both bool, a mismatch in their
        /// order between sides would be silent rather than a parse failure.
        /// </summary>
        public static global::Mirror.SpawnMessage _Read_Mirror_002ESpawnMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.SpawnMessage {
                netId = reader.ReadUInt(),
                isLocalPlayer = reader.ReadBool(),
                isOwner = reader.ReadBool(),
                sceneId = reader.ReadULong(),
                assetId = reader.ReadGuid(),
                position = reader.ReadVector3(),
                rotation = reader.ReadQuaternion(),
                scale = reader.ReadVector3(),
                payload = reader.ReadBytesAndSizeSegment()
            };
        }

        /// <summary>
        /// Must keep the same nine-step order as the reader above. The transform fields go
        /// position, rotation, scale, so the Quaternion sits between the two Vector3 values on the
        /// wire.
        /// </summary>
        public static void _Write_Mirror_002ESpawnMessage(global::Mirror.NetworkWriter writer, global::Mirror.SpawnMessage value) {
            writer.WriteUInt(value.netId);
            writer.WriteBool(value.isLocalPlayer);
            writer.WriteBool(value.isOwner);
            writer.WriteULong(value.sceneId);
            writer.WriteGuid(value.assetId);
            writer.WriteVector3(value.position);
            writer.WriteQuaternion(value.rotation);
            writer.WriteVector3(value.scale);
            writer.WriteBytesAndSizeSegment(value.payload);
        }

        /// <summary>
        /// netId first, then the isOwner flag.
        /// </summary>
        public static global::Mirror.ChangeOwnerMessage _Read_Mirror_002EChangeOwnerMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.ChangeOwnerMessage {
                netId = reader.ReadUInt(),
                isOwner = reader.ReadBool()
            };
        }

        /// <summary>
        /// Same two-field order as the reader: the uint netId, then the bool.
        /// </summary>
        public static void _Write_Mirror_002EChangeOwnerMessage(global::Mirror.NetworkWriter writer, global::Mirror.ChangeOwnerMessage value) {
            writer.WriteUInt(value.netId);
            writer.WriteBool(value.isOwner);
        }

        /// <summary>
        /// ObjectSpawnStartedMessage has no fields, so reading it consumes nothing.
        /// </summary>
        public static global::Mirror.ObjectSpawnStartedMessage _Read_Mirror_002EObjectSpawnStartedMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.ObjectSpawnStartedMessage {
            };
        }

        /// <summary>
        /// Writes nothing; pairs with the empty reader above.
        /// </summary>
        public static void _Write_Mirror_002EObjectSpawnStartedMessage(global::Mirror.NetworkWriter writer, global::Mirror.ObjectSpawnStartedMessage value) {
        }

        /// <summary>
        /// ObjectSpawnFinishedMessage is also empty on the wire, so its bytes cannot be told apart
        /// from ObjectSpawnStartedMessage by content alone.
        /// </summary>
        public static global::Mirror.ObjectSpawnFinishedMessage _Read_Mirror_002EObjectSpawnFinishedMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.ObjectSpawnFinishedMessage {
            };
        }

        /// <summary>
        /// Empty write, symmetric with the reader.
        /// </summary>
        public static void _Write_Mirror_002EObjectSpawnFinishedMessage(global::Mirror.NetworkWriter writer, global::Mirror.ObjectSpawnFinishedMessage value) {
        }

        /// <summary>
        /// The only field is netId. ObjectHideMessage below has the same single-uint layout.
        /// </summary>
        public static global::Mirror.ObjectDestroyMessage _Read_Mirror_002EObjectDestroyMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.ObjectDestroyMessage {
                netId = reader.ReadUInt()
            };
        }

        /// <summary>
        /// Writes the single uint netId.
        /// </summary>
        public static void _Write_Mirror_002EObjectDestroyMessage(global::Mirror.NetworkWriter writer, global::Mirror.ObjectDestroyMessage value) {
            writer.WriteUInt(value.netId);
        }

        /// <summary>
        /// One uint netId, the same layout as ObjectDestroyMessage.
        /// </summary>
        public static global::Mirror.ObjectHideMessage _Read_Mirror_002EObjectHideMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.ObjectHideMessage {
                netId = reader.ReadUInt()
            };
        }

        /// <summary>
        /// Writes only netId, matching the reader above.
        /// </summary>
        public static void _Write_Mirror_002EObjectHideMessage(global::Mirror.NetworkWriter writer, global::Mirror.ObjectHideMessage value) {
            writer.WriteUInt(value.netId);
        }

        /// <summary>
        /// netId followed by a size-prefixed payload segment; the prefix lets the reader know how
        /// many payload bytes belong to this message.
        /// </summary>
        public static global::Mirror.EntityStateMessage _Read_Mirror_002EEntityStateMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.EntityStateMessage {
                netId = reader.ReadUInt(),
                payload = reader.ReadBytesAndSizeSegment()
            };
        }

        /// <summary>
        /// Order netId then payload, matching _Read_Mirror_002EEntityStateMessage.
        /// </summary>
        public static void _Write_Mirror_002EEntityStateMessage(global::Mirror.NetworkWriter writer, global::Mirror.EntityStateMessage value) {
            writer.WriteUInt(value.netId);
            writer.WriteBytesAndSizeSegment(value.payload);
        }

        /// <summary>
        /// The ping carries one double, clientTime.
        /// </summary>
        public static global::Mirror.NetworkPingMessage _Read_Mirror_002ENetworkPingMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.NetworkPingMessage {
                clientTime = reader.ReadDouble()
            };
        }

        /// <summary>
        /// Writes the single double clientTime.
        /// </summary>
        public static void _Write_Mirror_002ENetworkPingMessage(global::Mirror.NetworkWriter writer, global::Mirror.NetworkPingMessage value) {
            writer.WriteDouble(value.clientTime);
        }

        /// <summary>
        /// The first double read becomes clientTime and the second becomes serverTime. Both are
        /// doubles, so only the writer's order decides which time lands in which field.
        /// </summary>
        public static global::Mirror.NetworkPongMessage _Read_Mirror_002ENetworkPongMessage(global::Mirror.NetworkReader reader) {
            return new global::Mirror.NetworkPongMessage {
                clientTime = reader.ReadDouble(),
                serverTime = reader.ReadDouble()
            };
        }

        /// <summary>
        /// clientTime must go first and serverTime second to match the reader; reversing them would
        /// swap the two times without any error.
        /// </summary>
        public static void _Write_Mirror_002ENetworkPongMessage(global::Mirror.NetworkWriter writer, global::Mirror.NetworkPongMessage value) {
            writer.WriteDouble(value.clientTime);
            writer.WriteDouble(value.serverTime);
        }

        /// <summary>
        /// Two strings, Username then GameVersion. AuthorizeMessage further down has the same
        /// layout, so bytes written for one type decode cleanly as the other.
        /// </summary>
        public static global::FacilityManager.AdvancedAuthenticator.AuthRequestMessage _Read_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthRequestMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.AdvancedAuthenticator.AuthRequestMessage {
                Username = reader.ReadString(),
                GameVersion = reader.ReadString()
            };
        }

        /// <summary>
        /// Username is written before GameVersion, which is the order the reader assigns them.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthRequestMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.AdvancedAuthenticator.AuthRequestMessage value) {
            writer.WriteString(value.Username);
            writer.WriteString(value.GameVersion);
        }

        /// <summary>
        /// The body is just the response type, decoded through the enum helper below.
        /// </summary>
        public static global::FacilityManager.AdvancedAuthenticator.AuthResponseMessage _Read_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.AdvancedAuthenticator.AuthResponseMessage {
                Type = _Read_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseType(reader)
            };
        }

        /// <summary>
        /// The enum is read as an int and cast. An int 2 on the wire becomes (AuthResponseType)2,
        /// and an int that matches no member still produces a value, so callers that switch on it
        /// need a default branch to handle it.
        /// </summary>
        public static global::FacilityManager.AdvancedAuthenticator.AuthResponseType _Read_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseType(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.AdvancedAuthenticator.AuthResponseType)reader.ReadInt();
        }

        /// <summary>
        /// Delegates to the enum writer so the enum encoding is defined in one place.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.AdvancedAuthenticator.AuthResponseMessage value) {
            _Write_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseType(writer, value.Type);
        }

        /// <summary>
        /// Writes the enum's numeric value as an int; a member whose value is 3 goes out as int 3
        /// and is read back as 3 by the helper above.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseType(global::Mirror.NetworkWriter writer, global::FacilityManager.AdvancedAuthenticator.AuthResponseType value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// Reads Type as an int enum, TargetPlayer as an int, Content as a string, and last IntArgs
        /// as an int array. In Mirror, ReadArray&lt;T&gt; reads a count and then that many elements
        /// through Reader&lt;T&gt;.read, so the int reader set in InitReadWriters must already be
        /// in place.
        /// </summary>
        public static global::FacilityManager.Server.AdminPanel.RequestMessage _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Server.AdminPanel.RequestMessage {
                Type = _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestType(reader),
                TargetPlayer = reader.ReadInt(),
                Content = reader.ReadString(),
                IntArgs = global::Mirror.NetworkReaderExtensions.ReadArray<int>(reader)
            };
        }

        /// <summary>
        /// Same int-then-cast pattern as the other enum readers.
        /// </summary>
        public static global::FacilityManager.Server.AdminPanel.RequestType _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestType(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.Server.AdminPanel.RequestType)reader.ReadInt();
        }

        /// <summary>
        /// Equivalent to the inline ReadArray&lt;int&gt; call in the request reader. This helper is
        /// the one bound to Reader&lt;int[]&gt;.read, so a plain int[] read elsewhere goes through
        /// the same path.
        /// </summary>
        public static int[] _Read_System_002EInt32_005B_005D(global::Mirror.NetworkReader reader) {
            return global::Mirror.NetworkReaderExtensions.ReadArray<int>(reader);
        }

        /// <summary>
        /// Order Type, TargetPlayer, Content, IntArgs must match the request reader. The array is
        /// last, so its count prefix is the final item before any following message data.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Server.AdminPanel.RequestMessage value) {
            _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestType(writer, value.Type);
            writer.WriteInt(value.TargetPlayer);
            writer.WriteString(value.Content);
            _Write_System_002EInt32_005B_005D(writer, value.IntArgs);
        }

        /// <summary>
        /// The enum goes out as its int value.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestType(global::Mirror.NetworkWriter writer, global::FacilityManager.Server.AdminPanel.RequestType value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// Writes the int array with WriteArray&lt;int&gt;, the counterpart of
        /// ReadArray&lt;int&gt;. For example, { 5, 9 } becomes a count of 2 followed by the ints 5
        /// and 9.
        /// </summary>
        public static void _Write_System_002EInt32_005B_005D(global::Mirror.NetworkWriter writer, int[] value) {
            writer.WriteArray<int>(value);
        }

        /// <summary>
        /// Type as an int enum, then Content as a string.
        /// </summary>
        public static global::FacilityManager.Server.AdminPanel.ResponseMessage _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Server.AdminPanel.ResponseMessage {
                Type = _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseType(reader),
                Content = reader.ReadString()
            };
        }

        /// <summary>
        /// Int-to-enum cast; the value is not checked against named members.
        /// </summary>
        public static global::FacilityManager.Server.AdminPanel.ResponseType _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseType(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.Server.AdminPanel.ResponseType)reader.ReadInt();
        }

        /// <summary>
        /// Type then Content, the same order the response reader uses.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Server.AdminPanel.ResponseMessage value) {
            _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseType(writer, value.Type);
            writer.WriteString(value.Content);
        }

        /// <summary>
        /// Writes the response type's numeric value as an int.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseType(global::Mirror.NetworkWriter writer, global::FacilityManager.Server.AdminPanel.ResponseType value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// SpawnSpectatorMessage has no fields, so nothing is read.
        /// </summary>
        public static global::FacilityManager.Server.SpawnSpectatorMessage _Read_Mirror_002EFacilityManager_002EServer_002ESpawnSpectatorMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Server.SpawnSpectatorMessage {
            };
        }

        /// <summary>
        /// Empty write, paired with the reader above.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EServer_002ESpawnSpectatorMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Server.SpawnSpectatorMessage value) {
        }

        /// <summary>
        /// ClientPreparedMessage is empty on the wire in both directions.
        /// </summary>
        public static global::FacilityManager.Server.ClientPreparedMessage _Read_Mirror_002EFacilityManager_002EServer_002EClientPreparedMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Server.ClientPreparedMessage {
            };
        }

        /// <summary>
        /// Writes no bytes.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EServer_002EClientPreparedMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Server.ClientPreparedMessage value) {
        }

        /// <summary>
        /// Same string-then-string layout as AuthRequestMessage: Username, then GameVersion.
        /// </summary>
        public static global::FacilityManager.Server.AuthorizeMessage _Read_Mirror_002EFacilityManager_002EServer_002EAuthorizeMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Server.AuthorizeMessage {
                Username = reader.ReadString(),
                GameVersion = reader.ReadString()
            };
        }

        /// <summary>
        /// Username first, then GameVersion, matching
        /// _Read_Mirror_002EFacilityManager_002EServer_002EAuthorizeMessage.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EServer_002EAuthorizeMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Server.AuthorizeMessage value) {
            writer.WriteString(value.Username);
            writer.WriteString(value.GameVersion);
        }

        /// <summary>
        /// The only field, Type, holds a DisconnectionReason decoded by the helper below.
        /// </summary>
        public static global::FacilityManager.Client.DisconnectMessage _Read_Mirror_002EFacilityManager_002EClient_002EDisconnectMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Client.DisconnectMessage {
                Type = _Read_Mirror_002EFacilityManager_002EClient_002EDisconnectionReason(reader)
            };
        }

        /// <summary>
        /// Reads an int and casts it to DisconnectionReason.
        /// </summary>
        public static global::FacilityManager.Client.DisconnectionReason _Read_Mirror_002EFacilityManager_002EClient_002EDisconnectionReason(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.Client.DisconnectionReason)reader.ReadInt();
        }

        /// <summary>
        /// Forwards to the enum writer so the reason's encoding stays in one place.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EDisconnectMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.DisconnectMessage value) {
            _Write_Mirror_002EFacilityManager_002EClient_002EDisconnectionReason(writer, value.Type);
        }

        /// <summary>
        /// The reason goes out as its int value.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EDisconnectionReason(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.DisconnectionReason value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// RoomName string, then Position as a Vector3, then Rotation as a Quaternion.
        /// </summary>
        public static global::FacilityManager.Client.UpdateRoomPositionMessage _Read_Mirror_002EFacilityManager_002EClient_002EUpdateRoomPositionMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Client.UpdateRoomPositionMessage {
                RoomName = reader.ReadString(),
                Position = reader.ReadVector3(),
                Rotation = reader.ReadQuaternion()
            };
        }

        /// <summary>
        /// Same three-step order as the reader: name, position, rotation.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EUpdateRoomPositionMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.UpdateRoomPositionMessage value) {
            writer.WriteString(value.RoomName);
            writer.WriteVector3(value.Position);
            writer.WriteQuaternion(value.Rotation);
        }

        /// <summary>
        /// ServerRestartSeconds as an int, then WinnerClass as a string.
        /// </summary>
        public static global::FacilityManager.Client.RoundFinishMessage _Read_Mirror_002EFacilityManager_002EClient_002ERoundFinishMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Client.RoundFinishMessage {
                ServerRestartSeconds = reader.ReadInt(),
                WinnerClass = reader.ReadString()
            };
        }

        /// <summary>
        /// The int must precede the string here just as the reader expects; with a different order
        /// the reader would treat the int's bytes as the start of a string.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002ERoundFinishMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.RoundFinishMessage value) {
            writer.WriteInt(value.ServerRestartSeconds);
            writer.WriteString(value.WinnerClass);
        }

        /// <summary>
        /// The message is only a PlayerData array, read by the helper below.
        /// </summary>
        public static global::FacilityManager.Client.UpdateServerInfoMessage _Read_Mirror_002EFacilityManager_002EClient_002EUpdateServerInfoMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Client.UpdateServerInfoMessage {
                Players = _Read_Mirror_002EFacilityManager_002EClient_002EPlayerData_005B_005D(reader)
            };
        }

        /// <summary>
        /// In Mirror, ReadArray&lt;PlayerData&gt; decodes each element through
        /// Reader&lt;PlayerData&gt;.read, which InitReadWriters binds to
        /// _Read_Mirror_002EFacilityManager_002EClient_002EPlayerData. For example, a count of 2 is
        /// followed by two Username, ConnectionId, IsAdmin records.
        /// </summary>
        public static global::FacilityManager.Client.PlayerData[] _Read_Mirror_002EFacilityManager_002EClient_002EPlayerData_005B_005D(global::Mirror.NetworkReader reader) {
            return global::Mirror.NetworkReaderExtensions.ReadArray<global::FacilityManager.Client.PlayerData>(reader);
        }

        /// <summary>
        /// One player record: Username string, ConnectionId int, IsAdmin bool. This fixes the
        /// element format used inside UpdateServerInfoMessage.
        /// </summary>
        public static global::FacilityManager.Client.PlayerData _Read_Mirror_002EFacilityManager_002EClient_002EPlayerData(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Client.PlayerData {
                Username = reader.ReadString(),
                ConnectionId = reader.ReadInt(),
                IsAdmin = reader.ReadBool()
            };
        }

        /// <summary>
        /// Delegates to the array writer; the message adds no bytes of its own around the array.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EUpdateServerInfoMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.UpdateServerInfoMessage value) {
            _Write_Mirror_002EFacilityManager_002EClient_002EPlayerData_005B_005D(writer, value.Players);
        }

        /// <summary>
        /// WriteArray&lt;PlayerData&gt; writes the count and then each element through
        /// Writer&lt;PlayerData&gt;.write, which is bound to the element writer below.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EPlayerData_005B_005D(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.PlayerData[] value) {
            writer.WriteArray<global::FacilityManager.Client.PlayerData>(value);
        }

        /// <summary>
        /// Writes one player record in the order the element reader expects: string, int, bool.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EPlayerData(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.PlayerData value) {
            writer.WriteString(value.Username);
            writer.WriteInt(value.ConnectionId);
            writer.WriteBool(value.IsAdmin);
        }

        /// <summary>
        /// Health and then MaxHealth, both ints.
        /// </summary>
        public static global::FacilityManager.Client.UpdateHealthMessage _Read_Mirror_002EFacilityManager_002EClient_002EUpdateHealthMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Client.UpdateHealthMessage {
                Health = reader.ReadInt(),
                MaxHealth = reader.ReadInt()
            };
        }

        /// <summary>
        /// Both fields are ints, so if this order and the reader's ever differed, current and
        /// maximum health would be swapped without any error.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EUpdateHealthMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.UpdateHealthMessage value) {
            writer.WriteInt(value.Health);
            writer.WriteInt(value.MaxHealth);
        }

        /// <summary>
        /// Message string, then Duration as a float.
        /// </summary>
        public static global::FacilityManager.Client.DisplayHintMessage _Read_Mirror_002EFacilityManager_002EClient_002EDisplayHintMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Client.DisplayHintMessage {
                Message = reader.ReadString(),
                Duration = reader.ReadFloat()
            };
        }

        /// <summary>
        /// String first, then the float, matching the hint reader.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EDisplayHintMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.DisplayHintMessage value) {
            writer.WriteString(value.Message);
            writer.WriteFloat(value.Duration);
        }

        /// <summary>
        /// The only field is a UseItemType enum.
        /// </summary>
        public static global::FacilityManager.Client.DisplayUsingMessage _Read_Mirror_002EFacilityManager_002EClient_002EDisplayUsingMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Client.DisplayUsingMessage {
                Type = _Read_Mirror_002EFacilityManager_002EUseItemType(reader)
            };
        }

        /// <summary>
        /// Int-to-enum cast, as with the other enum readers here.
        /// </summary>
        public static global::FacilityManager.UseItemType _Read_Mirror_002EFacilityManager_002EUseItemType(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.UseItemType)reader.ReadInt();
        }

        /// <summary>
        /// Forwards to the UseItemType writer.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EDisplayUsingMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.DisplayUsingMessage value) {
            _Write_Mirror_002EFacilityManager_002EUseItemType(writer, value.Type);
        }

        /// <summary>
        /// UseItemType is written as its int value.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EUseItemType(global::Mirror.NetworkWriter writer, global::FacilityManager.UseItemType value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// DisplayDeathMessage has no fields; reading it consumes nothing.
        /// </summary>
        public static global::FacilityManager.Client.DisplayDeathMessage _Read_Mirror_002EFacilityManager_002EClient_002EDisplayDeathMessage(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Client.DisplayDeathMessage {
            };
        }

        /// <summary>
        /// Empty write, symmetric with the reader.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EClient_002EDisplayDeathMessage(global::Mirror.NetworkWriter writer, global::FacilityManager.Client.DisplayDeathMessage value) {
        }

        /// <summary>
        /// From here down to the UseType pair, each enum gets only an int write and a cast read.
        /// None of these enums is a field of a message in this class, so their only use here is the
        /// registration in InitReadWriters.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EAnnouncmentType(global::Mirror.NetworkWriter writer, global::FacilityManager.AnnouncmentType value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// Any int read becomes an AnnouncmentType value as is.
        /// </summary>
        public static global::FacilityManager.AnnouncmentType _Read_Mirror_002EFacilityManager_002EAnnouncmentType(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.AnnouncmentType)reader.ReadInt();
        }

        /// <summary>
        /// WarheadManager.State goes out as an int.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EWarheadManager_002EState(global::Mirror.NetworkWriter writer, global::FacilityManager.WarheadManager.State value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// Reads an int and casts it to WarheadManager.State.
        /// </summary>
        public static global::FacilityManager.WarheadManager.State _Read_Mirror_002EFacilityManager_002EWarheadManager_002EState(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.WarheadManager.State)reader.ReadInt();
        }

        /// <summary>
        /// FadeType is sent as an int.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EBehaviours_002EAnimatedButton_002EFadeType(global::Mirror.NetworkWriter writer, global::FacilityManager.Behaviours.AnimatedButton.FadeType value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// Int back to FadeType.
        /// </summary>
        public static global::FacilityManager.Behaviours.AnimatedButton.FadeType _Read_Mirror_002EFacilityManager_002EBehaviours_002EAnimatedButton_002EFadeType(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.Behaviours.AnimatedButton.FadeType)reader.ReadInt();
        }

        /// <summary>
        /// Cardreader.SoundType is written as its numeric value.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EBehaviours_002ECardreader_002ESoundType(global::Mirror.NetworkWriter writer, global::FacilityManager.Behaviours.Cardreader.SoundType value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// Int back to SoundType.
        /// </summary>
        public static global::FacilityManager.Behaviours.Cardreader.SoundType _Read_Mirror_002EFacilityManager_002EBehaviours_002ECardreader_002ESoundType(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.Behaviours.Cardreader.SoundType)reader.ReadInt();
        }

        /// <summary>
        /// EvacShelterPanel.State is encoded as an int.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EBehaviours_002EEvacShelterPanel_002EState(global::Mirror.NetworkWriter writer, global::FacilityManager.Behaviours.EvacShelterPanel.State value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// Int back to EvacShelterPanel.State.
        /// </summary>
        public static global::FacilityManager.Behaviours.EvacShelterPanel.State _Read_Mirror_002EFacilityManager_002EBehaviours_002EEvacShelterPanel_002EState(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.Behaviours.EvacShelterPanel.State)reader.ReadInt();
        }

        /// <summary>
        /// Item.UseType is encoded as an int.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EServer_002EItem_002EUseType(global::Mirror.NetworkWriter writer, global::FacilityManager.Server.Item.UseType value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// Int back to Item.UseType.
        /// </summary>
        public static global::FacilityManager.Server.Item.UseType _Read_Mirror_002EFacilityManager_002EServer_002EItem_002EUseType(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.Server.Item.UseType)reader.ReadInt();
        }

        /// <summary>
        /// An InventorySlot has only its Reference, so its bytes are exactly those of an
        /// ItemReference: the item type int, then the variant int.
        /// </summary>
        public static global::FacilityManager.Behaviours.InventorySlot _Read_Mirror_002EFacilityManager_002EBehaviours_002EInventorySlot(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.Behaviours.InventorySlot {
                Reference = _Read_Mirror_002EFacilityManager_002EItemReference(reader)
            };
        }

        /// <summary>
        /// Type is read before Variant. Both are ints, so this order must match
        /// _Write_Mirror_002EFacilityManager_002EItemReference, or the two values would be swapped
        /// silently.
        /// </summary>
        public static global::FacilityManager.ItemReference _Read_Mirror_002EFacilityManager_002EItemReference(global::Mirror.NetworkReader reader) {
            return new global::FacilityManager.ItemReference {
                Type = _Read_Mirror_002EFacilityManager_002EItemType(reader),
                Variant = reader.ReadInt()
            };
        }

        /// <summary>
        /// Int-to-enum cast for ItemType.
        /// </summary>
        public static global::FacilityManager.ItemType _Read_Mirror_002EFacilityManager_002EItemType(global::Mirror.NetworkReader reader) {
            return (global::FacilityManager.ItemType)reader.ReadInt();
        }

        /// <summary>
        /// Adds nothing around the nested reference; the slot's encoding is the reference's
        /// encoding.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EBehaviours_002EInventorySlot(global::Mirror.NetworkWriter writer, global::FacilityManager.Behaviours.InventorySlot value) {
            _Write_Mirror_002EFacilityManager_002EItemReference(writer, value.Reference);
        }

        /// <summary>
        /// Type first, then Variant, matching the reader above.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EItemReference(global::Mirror.NetworkWriter writer, global::FacilityManager.ItemReference value) {
            _Write_Mirror_002EFacilityManager_002EItemType(writer, value.Type);
            writer.WriteInt(value.Variant);
        }

        /// <summary>
        /// ItemType is written as its int value.
        /// </summary>
        public static void _Write_Mirror_002EFacilityManager_002EItemType(global::Mirror.NetworkWriter writer, global::FacilityManager.ItemType value) {
            writer.WriteInt((int)value);
        }

        /// <summary>
        /// Unity calls this static method once before the first scene loads, so the slots are
        /// filled before any scene object can send or receive these types. Each assignment targets
        /// its own static field of a closed generic type, so the order of the lines does not
        /// matter; assigning the same type twice would keep only the later delegate.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitReadWriters() {
            // Built-in primitive, Unity and Mirror types map directly to NetworkWriterExtensions
            // methods, passed as method groups.
            Writer<byte>.write = NetworkWriterExtensions.WriteByte;
            Writer<sbyte>.write = NetworkWriterExtensions.WriteSByte;
            Writer<char>.write = NetworkWriterExtensions.WriteChar;
            Writer<bool>.write = NetworkWriterExtensions.WriteBool;
            Writer<ushort>.write = NetworkWriterExtensions.WriteUShort;
            Writer<short>.write = NetworkWriterExtensions.WriteShort;
            Writer<uint>.write = NetworkWriterExtensions.WriteUInt;
            Writer<int>.write = NetworkWriterExtensions.WriteInt;
            Writer<ulong>.write = NetworkWriterExtensions.WriteULong;
            Writer<long>.write = NetworkWriterExtensions.WriteLong;
            Writer<float>.write = NetworkWriterExtensions.WriteFloat;
            Writer<double>.write = NetworkWriterExtensions.WriteDouble;
            Writer<decimal>.write = NetworkWriterExtensions.WriteDecimal;
            Writer<string>.write = NetworkWriterExtensions.WriteString;
            // byte[] and ArraySegment<byte> are separate types with separate slots. The segment
            // writer is the one the payload fields of the messages above use.
            Writer<byte[]>.write = NetworkWriterExtensions.WriteBytesAndSize;
            Writer<ArraySegment<byte>>.write = NetworkWriterExtensions.WriteBytesAndSizeSegment;
            Writer<Vector2>.write = NetworkWriterExtensions.WriteVector2;
            Writer<Vector3>.write = NetworkWriterExtensions.WriteVector3;
            // Nullable structs are distinct types, so Writer<Vector3> does not cover Vector3?;
            // each nullable form needs its own line, as for Color?, Color32? and Quaternion?.
            Writer<Vector3?>.write = NetworkWriterExtensions.WriteVector3Nullable;
            Writer<Vector4>.write = NetworkWriterExtensions.WriteVector4;
            Writer<Vector2Int>.write = NetworkWriterExtensions.WriteVector2Int;
            Writer<Vector3Int>.write = NetworkWriterExtensions.WriteVector3Int;
            Writer<Color>.write = NetworkWriterExtensions.WriteColor;
            Writer<Color?>.write = NetworkWriterExtensions.WriteColorNullable;
            Writer<Color32>.write = NetworkWriterExtensions.WriteColor32;
            Writer<Color32?>.write = NetworkWriterExtensions.WriteColor32Nullable;
            Writer<Quaternion>.write = NetworkWriterExtensions.WriteQuaternion;
            Writer<Quaternion?>.write = NetworkWriterExtensions.WriteQuaternionNullable;
            Writer<Rect>.write = NetworkWriterExtensions.WriteRect;
            Writer<Plane>.write = NetworkWriterExtensions.WritePlane;
            Writer<Ray>.write = NetworkWriterExtensions.WriteRay;
            Writer<Matrix4x4>.write = NetworkWriterExtensions.WriteMatrix4x4;
            Writer<Guid>.write = NetworkWriterExtensions.WriteGuid;
            // Engine object references such as NetworkIdentity, NetworkBehaviour, Transform and
            // GameObject are written by dedicated extension methods rather than field by field.
            Writer<NetworkIdentity>.write = NetworkWriterExtensions.WriteNetworkIdentity;
            Writer<NetworkBehaviour>.write = NetworkWriterExtensions.WriteNetworkBehaviour;
            Writer<Transform>.write = NetworkWriterExtensions.WriteTransform;
            Writer<GameObject>.write = NetworkWriterExtensions.WriteGameObject;
            Writer<Uri>.write = NetworkWriterExtensions.WriteUri;
            // Message and game types are bound through lambdas that forward to the static _Write_
            // methods above. A new type that must be sent generically needs a write method, a line
            // here, and the matching reader and reader line further down.
            Writer<global::Mirror.ReadyMessage>.write = (writer, value) => _Write_Mirror_002EReadyMessage(writer, value);
            Writer<global::Mirror.NotReadyMessage>.write = (writer, value) => _Write_Mirror_002ENotReadyMessage(writer, value);
            Writer<global::Mirror.AddPlayerMessage>.write = (writer, value) => _Write_Mirror_002EAddPlayerMessage(writer, value);
            Writer<global::Mirror.SceneMessage>.write = (writer, value) => _Write_Mirror_002ESceneMessage(writer, value);
            Writer<global::Mirror.SceneOperation>.write = (writer, value) => _Write_Mirror_002ESceneOperation(writer, value);
            Writer<global::Mirror.CommandMessage>.write = (writer, value) => _Write_Mirror_002ECommandMessage(writer, value);
            Writer<global::Mirror.RpcMessage>.write = (writer, value) => _Write_Mirror_002ERpcMessage(writer, value);
            Writer<global::Mirror.SpawnMessage>.write = (writer, value) => _Write_Mirror_002ESpawnMessage(writer, value);
            Writer<global::Mirror.ChangeOwnerMessage>.write = (writer, value) => _Write_Mirror_002EChangeOwnerMessage(writer, value);
            Writer<global::Mirror.ObjectSpawnStartedMessage>.write = (writer, value) => _Write_Mirror_002EObjectSpawnStartedMessage(writer, value);
            Writer<global::Mirror.ObjectSpawnFinishedMessage>.write = (writer, value) => _Write_Mirror_002EObjectSpawnFinishedMessage(writer, value);
            Writer<global::Mirror.ObjectDestroyMessage>.write = (writer, value) => _Write_Mirror_002EObjectDestroyMessage(writer, value);
            Writer<global::Mirror.ObjectHideMessage>.write = (writer, value) => _Write_Mirror_002EObjectHideMessage(writer, value);
            Writer<global::Mirror.EntityStateMessage>.write = (writer, value) => _Write_Mirror_002EEntityStateMessage(writer, value);
            Writer<global::Mirror.NetworkPingMessage>.write = (writer, value) => _Write_Mirror_002ENetworkPingMessage(writer, value);
            Writer<global::Mirror.NetworkPongMessage>.write = (writer, value) => _Write_Mirror_002ENetworkPongMessage(writer, value);
            // Authentication types. The response enum gets its own slot as well as the message, so
            // it can also be written on its own.
            Writer<global::FacilityManager.AdvancedAuthenticator.AuthRequestMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthRequestMessage(writer, value);
            Writer<global::FacilityManager.AdvancedAuthenticator.AuthResponseMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseMessage(writer, value);
            Writer<global::FacilityManager.AdvancedAuthenticator.AuthResponseType>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseType(writer, value);
            Writer<global::FacilityManager.Server.AdminPanel.RequestMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestMessage(writer, value);
            Writer<global::FacilityManager.Server.AdminPanel.RequestType>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestType(writer, value);
            // Registers int[] so generic code writing an int array takes the same WriteArray path
            // as RequestMessage.IntArgs.
            Writer<int[]>.write = (writer, value) => _Write_System_002EInt32_005B_005D(writer, value);
            Writer<global::FacilityManager.Server.AdminPanel.ResponseMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseMessage(writer, value);
            Writer<global::FacilityManager.Server.AdminPanel.ResponseType>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseType(writer, value);
            Writer<global::FacilityManager.Server.SpawnSpectatorMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EServer_002ESpawnSpectatorMessage(writer, value);
            Writer<global::FacilityManager.Server.ClientPreparedMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EServer_002EClientPreparedMessage(writer, value);
            Writer<global::FacilityManager.Server.AuthorizeMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EServer_002EAuthorizeMessage(writer, value);
            Writer<global::FacilityManager.Client.DisconnectMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EDisconnectMessage(writer, value);
            Writer<global::FacilityManager.Client.DisconnectionReason>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EDisconnectionReason(writer, value);
            Writer<global::FacilityManager.Client.UpdateRoomPositionMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EUpdateRoomPositionMessage(writer, value);
            Writer<global::FacilityManager.Client.RoundFinishMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002ERoundFinishMessage(writer, value);
            Writer<global::FacilityManager.Client.UpdateServerInfoMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EUpdateServerInfoMessage(writer, value);
            // Both the array and the element type are registered. WriteArray<PlayerData> relies on
            // the element slot on the next line to write each record.
            Writer<global::FacilityManager.Client.PlayerData[]>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EPlayerData_005B_005D(writer, value);
            Writer<global::FacilityManager.Client.PlayerData>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EPlayerData(writer, value);
            Writer<global::FacilityManager.Client.UpdateHealthMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EUpdateHealthMessage(writer, value);
            Writer<global::FacilityManager.Client.DisplayHintMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EDisplayHintMessage(writer, value);
            Writer<global::FacilityManager.Client.DisplayUsingMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EDisplayUsingMessage(writer, value);
            Writer<global::FacilityManager.UseItemType>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EUseItemType(writer, value);
            Writer<global::FacilityManager.Client.DisplayDeathMessage>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EClient_002EDisplayDeathMessage(writer, value);
            // Enum-only types from the block above; without these lines, generic writes of them
            // would have no delegate from this method.
            Writer<global::FacilityManager.AnnouncmentType>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EAnnouncmentType(writer, value);
            Writer<global::FacilityManager.WarheadManager.State>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EWarheadManager_002EState(writer, value);
            Writer<global::FacilityManager.Behaviours.AnimatedButton.FadeType>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EBehaviours_002EAnimatedButton_002EFadeType(writer, value);
            Writer<global::FacilityManager.Behaviours.Cardreader.SoundType>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EBehaviours_002ECardreader_002ESoundType(writer, value);
            Writer<global::FacilityManager.Behaviours.EvacShelterPanel.State>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EBehaviours_002EEvacShelterPanel_002EState(writer, value);
            Writer<global::FacilityManager.Server.Item.UseType>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EServer_002EItem_002EUseType(writer, value);
            // InventorySlot, ItemReference and ItemType are each registered separately, so any
            // level of the nested chain can be written on its own.
            Writer<global::FacilityManager.Behaviours.InventorySlot>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EBehaviours_002EInventorySlot(writer, value);
            Writer<global::FacilityManager.ItemReference>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EItemReference(writer, value);
            Writer<global::FacilityManager.ItemType>.write = (writer, value) => _Write_Mirror_002EFacilityManager_002EItemType(writer, value);

            // Reader slots are filled with lambdas that call the matching NetworkReader methods,
            // paired one to one with the writer list above.
            Reader<byte>.read = reader => reader.ReadByte();
            Reader<sbyte>.read = reader => reader.ReadSByte();
            Reader<char>.read = reader => reader.ReadChar();
            Reader<bool>.read = reader => reader.ReadBool();
            Reader<short>.read = reader => reader.ReadShort();
            Reader<ushort>.read = reader => reader.ReadUShort();
            Reader<int>.read = reader => reader.ReadInt();
            Reader<uint>.read = reader => reader.ReadUInt();
            Reader<long>.read = reader => reader.ReadLong();
            Reader<ulong>.read = reader => reader.ReadULong();
            Reader<float>.read = reader => reader.ReadFloat();
            Reader<double>.read = reader => reader.ReadDouble();
            Reader<decimal>.read = reader => reader.ReadDecimal();
            Reader<string>.read = reader => reader.ReadString();
            // ReadBytesAndSize gives a byte[] and ReadBytesAndSizeSegment gives an
            // ArraySegment<byte>. They pair with the two size-prefixed writers, and each reader
            // must be used with the form its writer produced.
            Reader<byte[]>.read = reader => reader.ReadBytesAndSize();
            Reader<ArraySegment<byte>>.read = reader => reader.ReadBytesAndSizeSegment();
            Reader<Vector2>.read = reader => reader.ReadVector2();
            Reader<Vector3>.read = reader => reader.ReadVector3();
            // Nullable forms again have their own slots, matching the nullable writers.
            Reader<Vector3?>.read = reader => reader.ReadVector3Nullable();
            Reader<Vector4>.read = reader => reader.ReadVector4();
            Reader<Vector2Int>.read = reader => reader.ReadVector2Int();
            Reader<Vector3Int>.read = reader => reader.ReadVector3Int();
            Reader<Color>.read = reader => reader.ReadColor();
            Reader<Color?>.read = reader => reader.ReadColorNullable();
            Reader<Color32>.read = reader => reader.ReadColor32();
            Reader<Color32?>.read = reader => reader.ReadColor32Nullable();
            Reader<Quaternion>.read = reader => reader.ReadQuaternion();
            Reader<Quaternion?>.read = reader => reader.ReadQuaternionNullable();
            Reader<Rect>.read = reader => reader.ReadRect();
            Reader<Plane>.read = reader => reader.ReadPlane();
            Reader<Ray>.read = reader => reader.ReadRay();
            Reader<Matrix4x4>.read = reader => reader.ReadMatrix4x4();
            Reader<Guid>.read = reader => reader.ReadGuid();
            // Engine object references are resolved by their own reader methods. This list also
            // has a slot for NetworkBehaviour.NetworkBehaviourSyncVar, which has no entry in the
            // writer list.
            Reader<Transform>.read = reader => reader.ReadTransform();
            Reader<GameObject>.read = reader => reader.ReadGameObject();
            Reader<NetworkIdentity>.read = reader => reader.ReadNetworkIdentity();
            Reader<NetworkBehaviour>.read = reader => reader.ReadNetworkBehaviour();
            Reader<NetworkBehaviour.NetworkBehaviourSyncVar>.read = reader => reader.ReadNetworkBehaviourSyncVar();
            Reader<Uri>.read = reader => reader.ReadUri();
            // Message and game types forward to the static _Read_ methods above; each must consume
            // exactly the bytes its _Write_ counterpart produced.
            Reader<global::Mirror.ReadyMessage>.read = (reader) => _Read_Mirror_002EReadyMessage(reader);
            Reader<global::Mirror.NotReadyMessage>.read = (reader) => _Read_Mirror_002ENotReadyMessage(reader);
            Reader<global::Mirror.AddPlayerMessage>.read = (reader) => _Read_Mirror_002EAddPlayerMessage(reader);
            Reader<global::Mirror.SceneMessage>.read = (reader) => _Read_Mirror_002ESceneMessage(reader);
            Reader<global::Mirror.SceneOperation>.read = (reader) => _Read_Mirror_002ESceneOperation(reader);
            Reader<global::Mirror.CommandMessage>.read = (reader) => _Read_Mirror_002ECommandMessage(reader);
            Reader<global::Mirror.RpcMessage>.read = (reader) => _Read_Mirror_002ERpcMessage(reader);
            Reader<global::Mirror.SpawnMessage>.read = (reader) => _Read_Mirror_002ESpawnMessage(reader);
            Reader<global::Mirror.ChangeOwnerMessage>.read = (reader) => _Read_Mirror_002EChangeOwnerMessage(reader);
            Reader<global::Mirror.ObjectSpawnStartedMessage>.read = (reader) => _Read_Mirror_002EObjectSpawnStartedMessage(reader);
            Reader<global::Mirror.ObjectSpawnFinishedMessage>.read = (reader) => _Read_Mirror_002EObjectSpawnFinishedMessage(reader);
            Reader<global::Mirror.ObjectDestroyMessage>.read = (reader) => _Read_Mirror_002EObjectDestroyMessage(reader);
            Reader<global::Mirror.ObjectHideMessage>.read = (reader) => _Read_Mirror_002EObjectHideMessage(reader);
            Reader<global::Mirror.EntityStateMessage>.read = (reader) => _Read_Mirror_002EEntityStateMessage(reader);
            Reader<global::Mirror.NetworkPingMessage>.read = (reader) => _Read_Mirror_002ENetworkPingMessage(reader);
            Reader<global::Mirror.NetworkPongMessage>.read = (reader) => _Read_Mirror_002ENetworkPongMessage(reader);
            Reader<global::FacilityManager.AdvancedAuthenticator.AuthRequestMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthRequestMessage(reader);
            Reader<global::FacilityManager.AdvancedAuthenticator.AuthResponseMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseMessage(reader);
            Reader<global::FacilityManager.AdvancedAuthenticator.AuthResponseType>.read = (reader) => _Read_Mirror_002EFacilityManager_002EAdvancedAuthenticator_002EAuthResponseType(reader);
            Reader<global::FacilityManager.Server.AdminPanel.RequestMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestMessage(reader);
            Reader<global::FacilityManager.Server.AdminPanel.RequestType>.read = (reader) => _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002ERequestType(reader);
            // The int[] slot points to the helper that wraps ReadArray<int>, so int arrays read
            // generically and the IntArgs field share one format.
            Reader<int[]>.read = (reader) => _Read_System_002EInt32_005B_005D(reader);
            Reader<global::FacilityManager.Server.AdminPanel.ResponseMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseMessage(reader);
            Reader<global::FacilityManager.Server.AdminPanel.ResponseType>.read = (reader) => _Read_Mirror_002EFacilityManager_002EServer_002EAdminPanel_002EResponseType(reader);
            Reader<global::FacilityManager.Server.SpawnSpectatorMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EServer_002ESpawnSpectatorMessage(reader);
            Reader<global::FacilityManager.Server.ClientPreparedMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EServer_002EClientPreparedMessage(reader);
            Reader<global::FacilityManager.Server.AuthorizeMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EServer_002EAuthorizeMessage(reader);
            Reader<global::FacilityManager.Client.DisconnectMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EDisconnectMessage(reader);
            Reader<global::FacilityManager.Client.DisconnectionReason>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EDisconnectionReason(reader);
            Reader<global::FacilityManager.Client.UpdateRoomPositionMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EUpdateRoomPositionMessage(reader);
            Reader<global::FacilityManager.Client.RoundFinishMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002ERoundFinishMessage(reader);
            Reader<global::FacilityManager.Client.UpdateServerInfoMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EUpdateServerInfoMessage(reader);
            // The element reader registered on the next line is what ReadArray<PlayerData> calls
            // for each record, so UpdateServerInfoMessage cannot be read correctly unless both
            // slots are set.
            Reader<global::FacilityManager.Client.PlayerData[]>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EPlayerData_005B_005D(reader);
            Reader<global::FacilityManager.Client.PlayerData>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EPlayerData(reader);
            Reader<global::FacilityManager.Client.UpdateHealthMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EUpdateHealthMessage(reader);
            Reader<global::FacilityManager.Client.DisplayHintMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EDisplayHintMessage(reader);
            Reader<global::FacilityManager.Client.DisplayUsingMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EDisplayUsingMessage(reader);
            Reader<global::FacilityManager.UseItemType>.read = (reader) => _Read_Mirror_002EFacilityManager_002EUseItemType(reader);
            Reader<global::FacilityManager.Client.DisplayDeathMessage>.read = (reader) => _Read_Mirror_002EFacilityManager_002EClient_002EDisplayDeathMessage(reader);
            // Enum-only types get reader slots that match their writer slots, so they round-trip
            // through generic calls even though no message here contains them.
            Reader<global::FacilityManager.AnnouncmentType>.read = (reader) => _Read_Mirror_002EFacilityManager_002EAnnouncmentType(reader);
            Reader<global::FacilityManager.WarheadManager.State>.read = (reader) => _Read_Mirror_002EFacilityManager_002EWarheadManager_002EState(reader);
            Reader<global::FacilityManager.Behaviours.AnimatedButton.FadeType>.read = (reader) => _Read_Mirror_002EFacilityManager_002EBehaviours_002EAnimatedButton_002EFadeType(reader);
            Reader<global::FacilityManager.Behaviours.Cardreader.SoundType>.read = (reader) => _Read_Mirror_002EFacilityManager_002EBehaviours_002ECardreader_002ESoundType(reader);
            Reader<global::FacilityManager.Behaviours.EvacShelterPanel.State>.read = (reader) => _Read_Mirror_002EFacilityManager_002EBehaviours_002EEvacShelterPanel_002EState(reader);
            Reader<global::FacilityManager.Server.Item.UseType>.read = (reader) => _Read_Mirror_002EFacilityManager_002EServer_002EItem_002EUseType(reader);
            // Nested item types, registered at each level like their writers: slot, reference,
            // then type.
            Reader<global::FacilityManager.Behaviours.InventorySlot>.read = (reader) => _Read_Mirror_002EFacilityManager_002EBehaviours_002EInventorySlot(reader);
            Reader<global::FacilityManager.ItemReference>.read = (reader) => _Read_Mirror_002EFacilityManager_002EItemReference(reader);
            Reader<global::FacilityManager.ItemType>.read = (reader) => _Read_Mirror_002EFacilityManager_002EItemType(reader);
        }
    }
}
