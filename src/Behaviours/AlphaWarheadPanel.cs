/*
 * A networked control panel that keeps starting and stopping the warhead behind a one-way unlock.
 * Unlock sets the synced _isUnlocked flag once. The server then disables the card reader area and
 * shows the buttons. Each client redraws the buttons, hint text and status label through the sync
 * hook, and again in OnStartClient. StartWarhead and StopWarhead do nothing until the flag is set.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using FacilityManager.Utils;

namespace FacilityManager.Behaviours
{
    public class AlphaWarheadPanel : NetworkBehaviour
    {
        [SyncVar(hook = nameof(UpdateClientState))]
        private bool _isUnlocked;

        [Header("Controls")]
        [SerializeField]
        private Collider _cardreaderArea;
        [SerializeField]
        private GameObject _startButton;
        [SerializeField]
        private GameObject _stopButton;
        [SerializeField]
        private GameObject _unlockText;

        [SerializeField]
        private Text _statusText;

        public override void OnStartClient()
        {
            UpdateClientState(_isUnlocked, _isUnlocked);
        }

        public void StartWarhead()
        {
            if (!_isUnlocked)
                return;

            Game.Warhead.StartCountdown();
        }

        public void StopWarhead()
        {
            if (!_isUnlocked)
                return;

            Game.Warhead.TryStopCountdown();
        }

        public void Unlock()
        {
            // This guard makes repeat unlocks no-ops, so the server-side toggles run only on the
            // first call.
            if (_isUnlocked)
                return;

            _isUnlocked = true;

            UpdateServerState();
        }

        /// <summary>
        /// Reads the field rather than newState, so OnStartClient can pass either argument; both
        /// status strings come from Localization keys.
        /// </summary>
        private void UpdateClientState(bool oldState, bool newState)
        {
            _startButton.SetActive(_isUnlocked);
            _stopButton.SetActive(_isUnlocked);
            _unlockText.SetActive(!_isUnlocked);

            _statusText.text = _isUnlocked ? Localization.GetText("aw_unlocked") : Localization.GetText("aw_locked");
        }

        private void UpdateServerState()
        {
            _cardreaderArea.enabled = !_isUnlocked;
            _startButton.SetActive(_isUnlocked);
            _stopButton.SetActive(_isUnlocked);
        }
    }
}
