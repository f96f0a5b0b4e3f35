/*
 * Posts event-bus notices when the local waiting-room player starts and when it stops; players
 * that are not local post nothing on stop.
 */
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class WaitingPlayer : Player
    {
        public override PlayerType Type => PlayerType.Other;

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            EventBus.Post("StartingWaitingForPlayers");
        }

        public override void OnStopClient()
        {
            base.OnStopClient();

            // OnStopClient also runs for remote copies, so this check limits the stop notice to
            // the local player.
            if (!isLocalPlayer)
                return;
            
            EventBus.Post("StoppingWaitingForPlayers");
        }
    }
}
