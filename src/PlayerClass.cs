/*
 * Seven player classes, ranging from waiting player and spectator to two SCPs.
 */
namespace FacilityManager
{
    public enum PlayerClass
    {
        WaitingPlayer,
        Spectator,
        DClass,
        Scientist,
        Guard,
        Scp173,
        Scp939
    }
}
