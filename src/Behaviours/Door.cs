/*
 * A networked door driven from the server by animator triggers, with open and close sounds played
 * on every client. Interact toggles the door, then refuses further toggles until the door data's
 * moving cooldown has passed. Open and Close set a fixed state, do nothing if the door is already
 * in it, and leave the cooldown untouched. Components are fetched in Awake, so OnStartServer can
 * open doors flagged to start open.
 */
using UnityEngine;
using Mirror;

namespace FacilityManager.Behaviours
{
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(NetworkAnimator))]
    public class Door : NetworkBehaviour
    {
        [SerializeField]
        private bool _playSounds = true;
        [SerializeField]
        private DoorData doorData;

        [Header("Base parameters")]
        [SerializeField]
        private bool openOnStart;

        private bool isDelayed;
        private bool isOpened;

        private NetworkAnimator _animator;
        private AudioSource _audioSource;

        private void Awake()
        {
            _animator = GetComponent<NetworkAnimator>();
            _audioSource = GetComponent<AudioSource>();
        }

        public override void OnStartServer()
        {
            if (openOnStart)
            {
                Open();
            }
        }

        [Server]
        public void Interact()
        {
            if (isDelayed)
                return;

            _animator.SetTrigger(isOpened ? doorData.CloseTrigger : doorData.OpenTrigger);
            // The sound is chosen for the state being entered, which is why this runs before
            // isOpened flips: from closed, !isOpened is true and the open sound plays.
            RpcPlaySound(!isOpened);
            isOpened = !isOpened;
            isDelayed = true;

            Invoke(nameof(FinishDelay), doorData.MovingCooldown);
        }

        [Server]
        public void Open()
        {
            if (isOpened)
                return;

            _animator.SetTrigger(doorData.OpenTrigger);
            RpcPlaySound(true);
            isOpened = true;
        }

        [Server]
        public void Close()
        {
            if (!isOpened)
                return;

            _animator.SetTrigger(doorData.CloseTrigger);
            RpcPlaySound(false);
            isOpened = false;
        }

        private void FinishDelay()
        {
            isDelayed = false;
        }

        [ClientRpc]
        private void RpcPlaySound(bool opened)
        {
            if (!_playSounds)
                return;

            AudioClip clip = opened ? doorData.OpenSound : doorData.CloseSound;

            _audioSource.Stop();
            _audioSource.PlayOneShot(clip);
        }
    }
}
