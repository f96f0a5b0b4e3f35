/*
 * Value type holding a player's username, connection id and admin flag, filled in by its
 * constructor.
 */
using Mirror;

namespace FacilityManager.Client
{
    public struct PlayerData
    {
        public string Username;
        public int ConnectionId;
        public bool IsAdmin;
        
        public PlayerData(string name, int connectionId, bool isAdmin)
        {
            Username = name;
            ConnectionId = connectionId;
            IsAdmin = isAdmin;
        }
    }
}
