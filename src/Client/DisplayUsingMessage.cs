/*
 * A Mirror message that names which item use action to display.
 */
using Mirror;

namespace FacilityManager.Client
{
    public struct DisplayUsingMessage : NetworkMessage
    {
        public UseItemType Type;
    }
}
