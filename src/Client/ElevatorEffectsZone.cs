/*
 * Switches the audio mixer between an in-elevator and an out-of-elevator snapshot as the local
 * player's camera enters or leaves this trigger. Only an object tagged MainCamera that is also the
 * camera under ClientManager.Camera counts. _enteredLocalCamera records that it is inside, so exit
 * and disable know whether to restore the out snapshot.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace FacilityManager.Client
{
    public class ElevatorEffectsZone : MonoBehaviour
    {
        [Header("Snapshots")]
        [SerializeField] private AudioMixerSnapshot _inElevatorSnapshot;
        [SerializeField] private AudioMixerSnapshot _outElevatorSnapshot;

        [Header("Transition")]
        [SerializeField] private float _inDuration = 1f;
        [SerializeField] private float _outDuration = 1f;

        private GameObject _enteredLocalCamera;
        
        private void OnDestroy()
        {
            // A transition time of 0 snaps the mixer back at once, even if the camera never
            // entered.
            _outElevatorSnapshot.TransitionTo(0f);
        }
        
        private void OnDisable()
        {
            // Disabling while the camera is inside produces no exit trigger, so the out snapshot
            // is applied here instead.
            if (_enteredLocalCamera == null) return;

            _outElevatorSnapshot.TransitionTo(_outDuration);
            _enteredLocalCamera = null;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.gameObject.CompareTag("MainCamera")) return;
            if (other.gameObject != ClientManager.Camera.Camera.gameObject) return;

            _inElevatorSnapshot.TransitionTo(_inDuration);
            _enteredLocalCamera = other.gameObject;
        }

        private void OnTriggerExit(Collider other)
        {
            if (_enteredLocalCamera == null) return;
            if (!other.gameObject.CompareTag("MainCamera")) return;
            if (other.gameObject != ClientManager.Camera.Camera.gameObject) return;

            _outElevatorSnapshot.TransitionTo(_outDuration);
            _enteredLocalCamera = null;
        }
    }
}
