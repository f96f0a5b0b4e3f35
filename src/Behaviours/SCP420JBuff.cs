using FacilityManager.Client;
using Mirror;

namespace FacilityManager.Behaviours
{
    /// <summary>
    /// Tracks the SCP-420-J effect of a human player and shows it on the owner's screen.
    /// </summary>
    public class SCP420JBuff : NetworkBehaviour
    {
        private bool _active;

        [Server]
        public void Activate()
        {
            _active = true;
            TargetActivate();
        }

        [Server]
        public void Heal()
        {
            if (!_active)
                return;

            _active = false;
            TargetDisable();
        }

        [TargetRpc]
        private void TargetActivate()
        {
            // Only the owner's client shows the effect on its first-person view.
            if (!isLocalPlayer)
                return;

            FPAnimations.Self.Activate420JEffect();
        }

        [TargetRpc]
        private void TargetDisable()
        {
            if (!isLocalPlayer)
                return;

            FPAnimations.Self.Disable420JEffect();
        }
    }
}
