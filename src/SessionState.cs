/*
 * Three session states: waiting for players, in progress and finished.
 */
namespace FacilityManager
{
    public enum SessionState
    {
        WaitingForPlayers,
        InProgress,
        Finished
    }
}
