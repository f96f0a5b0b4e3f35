/*
 * Sorts players into three broad kinds: SCP, human or other.
 */
namespace FacilityManager.Behaviours
{
    public enum PlayerType
    {
        Scp,
        Human,
        Other
    }
}
