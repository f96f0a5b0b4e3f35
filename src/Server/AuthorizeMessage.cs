/*
 * A Mirror message that carries a username and a game version string.
 */
using Mirror;

namespace FacilityManager.Server
{
    public struct AuthorizeMessage : NetworkMessage
    {
        public string Username;

        public string GameVersion;
    }
}
