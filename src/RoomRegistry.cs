/*
 * Holds the scene's rooms and finds one by GameObject name so it can be moved. It can also send
 * each room's position and rotation to a single network connection as one
 * UpdateRoomPositionMessage per room.
 */
using System.Collections.Generic;
using FacilityManager.Client;
using Mirror;
using UnityEngine;

namespace FacilityManager
{
    public class RoomRegistry : MonoBehaviour
    {
        [SerializeField]
        private Room[] _rooms;

        public IEnumerable<Room> List => _rooms;

        public Room GetRoom(string name)
        {
            foreach (var room in _rooms)
            {
                // Matches on the GameObject name (room.name), not on Room.Name, so a custom _name
                // is not used for lookup. The first room that matches wins.
                if (room.name != name) continue;
                return room;
            }
            return null;
        }

        public void PlaceRoom(string name, Vector3 position, Quaternion rotation)
        {
            var room = GetRoom(name);
            if (room == null)
            {
                // An unknown name is logged and ignored instead of throwing.
                Debug.LogError($"Room {name} not found");
                return;
            }
            room.Place(position, rotation);
        }

        public void SendAllData(NetworkConnection connection)
        {
            foreach (var room in _rooms)
            {
                // The room is identified by its GameObject name, which is the same key GetRoom
                // matches on.
                var message = new UpdateRoomPositionMessage
                {
                    RoomName = room.name,
                    Position = room.transform.position,
                    Rotation = room.transform.rotation,
                };
                connection.Send(message);
            }
        }

        [ContextMenu("Find all")]
        private void FindAll()
        {
            _rooms = FindObjectsOfType<Room>();
        }
    }
}
