/*
 * Drives an evacuation shelter panel through Locked, Emergency and Unlocked states tied to the
 * warhead. The server sets the synced state: starting the warhead moves it to Emergency, stopping
 * it returns it to Locked and closes the gate, and Unlock opens the gate only from Emergency. Each
 * client redraws the unlock hint and the localized status text through the sync hook.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.Behaviours
{
    public class EvacShelterPanel : NetworkBehaviour
    {
        public enum State : int
        {
            Locked,
            Emergency,
            Unlocked
        }

        [SyncVar(hook = nameof(UpdateState))]
        private State _state;

        [Header("Controls")]
        [SerializeField] private Collider _cardreaderArea;
        [SerializeField] private GameObject _unlockText;
        [SerializeField] private Text _statusText;

        [Header("Gate")]
        [SerializeField] private Door _gateDoor;

        public override void OnStartServer()
        {
            SetServerState(State.Locked);
            Game.Warhead.OnStarted += OnWarheadStarted;
            Game.Warhead.OnStopped += OnWarheadStopped;
        }

        /// <summary>
        /// Calls the hook directly with the current value so the panel shows the right text when
        /// this client starts.
        /// </summary>
        public override void OnStartClient() => UpdateState(_state, _state);

        public void Unlock()
        {
            // Ignored unless the warhead emergency is active, so a Locked or already Unlocked
            // panel does not change.
            if (_state != State.Emergency)
                return;

            SetServerState(State.Unlocked);
            _gateDoor.Open();
        }

        private void OnWarheadStarted() => SetServerState(State.Emergency);

        private void OnWarheadStopped()
        {
            SetServerState(State.Locked);
            _gateDoor.Close();
        }

        private void UpdateState(State oldState, State newState)
        {
            bool isEmergency = (_state == State.Emergency);
            _unlockText.SetActive(isEmergency);

            switch (_state)
            {
                case State.Locked:
                    _statusText.text = Utils.Localization.GetText("evac_shelter_locked");
                    break;

                case State.Emergency:
                    _statusText.text = Utils.Localization.GetText("evac_shelter_emergency");
                    break;

                case State.Unlocked:
                    _statusText.text = Utils.Localization.GetText("evac_shelter_unlocked");
                    break;
            }
        }

        private void SetServerState(State state)
        {
            _state = state;
            // The card reader area is enabled only in Emergency; this flag is set on the server
            // and is not part of the synced state.
            _cardreaderArea.enabled = (_state == State.Emergency);
        }
    }
}
