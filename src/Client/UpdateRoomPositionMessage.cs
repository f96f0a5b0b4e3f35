/*
 * A Mirror message that places a room, named by a string, at a position and rotation.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Client
{
    public struct UpdateRoomPositionMessage : NetworkMessage
    {
        public string RoomName;

        public Vector3 Position;

        public Quaternion Rotation;
    }
}
