/*
 * A checkpoint that opens its door for a set time and then closes it, playing a sound on each
 * client at both moves. Open is ignored while the checkpoint is already open, so repeat calls
 * during the wait add no extra closes.
 */
using UnityEngine;
using Mirror;

namespace FacilityManager.Behaviours
{
    [RequireComponent(typeof(AudioSource))]
    public class CheckpointController : NetworkBehaviour
    {
        [HeaderAttribute("Base settings")]
        [SerializeField]
        private AudioClip checkpointSound;
        [SerializeField]
        private Door checkpointDoor;
        [SerializeField]
        private float waitTime;

        private AudioSource _audioSource;
        private bool _isOpened;

        public override void OnStartClient()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        [Server]
        public void Open()
        {
            if (_isOpened)
                return;

            _isOpened = true;

            RpcPlaySound();
            checkpointDoor.Open();
            // Invoke finds Close by this string, so the name must match the method.
            Invoke("Close", waitTime);
        }

        [Server]
        public void Close()
        {
            _isOpened = false;

            RpcPlaySound();
            checkpointDoor.Close();
        }

        [ClientRpc]
        private void RpcPlaySound()
        {
            _audioSource.Stop();
            _audioSource.PlayOneShot(checkpointSound);
        }
    }
}
