/*
 * Names three announcement kinds: one containment breach and two SCP containment events.
 */
namespace FacilityManager
{
    public enum AnnouncmentType
    {
        ContainmentBreach,
        Scp173Contained,
        Scp939Contained
    }
}
