/*
 * Two causes of disconnection: a mismatched version or a kick.
 */
namespace FacilityManager.Client
{
    public enum DisconnectionReason
    {
        NotSameVersion,
        Kick
    }
}
