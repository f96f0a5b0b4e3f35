using Mirror;

namespace FacilityManager
{
    /// <summary>
    /// Holds the authentication messages the generated network code serializes.
    /// </summary>
    public class AdvancedAuthenticator
    {
        public struct AuthRequestMessage : NetworkMessage
        {
            public string Username;
            public string GameVersion;
        }

        public struct AuthResponseMessage : NetworkMessage
        {
            public AuthResponseType Type;
        }

        public enum AuthResponseType
        {
            Accepted,
            Rejected
        }
    }
}
