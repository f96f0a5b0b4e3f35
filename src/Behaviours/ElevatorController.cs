/*
 * Runs a two-stop elevator on the server using two timers started by Call. Call shuts both doors,
 * lights the buttons and turns on both teleporters' lowpass. After teleportTime, the teleporter at
 * the current stop activates. After movingTime, the doors at the other stop open, the position
 * flips, the lowpass turns off and the buttons go idle. _moving blocks new calls until one second
 * after arrival, so trips cannot overlap.
 */
using UnityEngine;
using Mirror;

namespace FacilityManager.Behaviours
{
    public class ElevatorController : NetworkBehaviour
    {
        [Header("Elevator teleporters")]
        [SerializeField]
        private ElevatorTeleporter downTeleporter;
        [SerializeField]
        private ElevatorTeleporter upTeleporter;

        [Header("Elevator buttons")]
        [SerializeField]
        private ElevatorButton[] _elevatorButtons;

        [Header("Elevator doors")]
        [SerializeField]
        private Door downDoors;
        [SerializeField]
        private Door upDoors;

        [Header("Current elevator position")]
        [SerializeField]
        private Position _currentPosition;

        [Header("Elevator timings")]
        [SerializeField]
        private float movingTime = 8f;
        [SerializeField]
        private float teleportTime = 5f;

        private bool _moving;

        private ElevatorTeleporter CurrentTeleporter => _isInUp ? upTeleporter : downTeleporter;

        private bool _isInUp => _currentPosition == Position.InUp;

        [Server]
        public void Call()
        {
            if (_moving)
                return;

            _moving = true;

            SetButtonState(true);
            upDoors.Close();
            downDoors.Close();

            upTeleporter.RpcEnableLowpass();
            downTeleporter.RpcEnableLowpass();

            Invoke(nameof(OnTeleport), teleportTime);
            Invoke(nameof(OnElevatorComing), movingTime);
        }

        [Server]
        private void SetButtonState(bool moving)
        {
            foreach (ElevatorButton button in _elevatorButtons)
            {
                button.SetState(moving);
            }
        }

        [Server]
        private void OnElevatorComing()
        {
            SetButtonState(false);

            (_isInUp ? downDoors : upDoors).Open();

            // The doors are picked before the position flips: starting from InUp, the down doors
            // open and the elevator becomes InDown.
            _currentPosition = _isInUp ? Position.InDown : Position.InUp;

            upTeleporter.RpcDisableLowpass();
            downTeleporter.RpcDisableLowpass();

            Invoke(nameof(OnCooldown), 1f);
        }

        private void OnTeleport()
        {
            // With the default timings of 5 s and 8 s, this runs before the position flips, so it
            // uses the departure stop's teleporter.
            CurrentTeleporter.Activate();
        }

        private void OnCooldown()
        {
            _moving = false;
        }

        public enum Position
        {
            InUp,
            InDown
        }
    }
}
