/*
 * A Mirror message that carries the restart countdown in seconds and the winning class as text.
 */
using Mirror;

namespace FacilityManager.Client
{
    public struct RoundFinishMessage : NetworkMessage
    {
        public int ServerRestartSeconds;

        public string WinnerClass;
    }
}
