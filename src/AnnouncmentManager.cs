using Mirror;
using UnityEngine;

namespace FacilityManager
{
    /// <summary>
    /// Plays facility announcements on every client; the clips follow AnnouncmentType's order.
    /// </summary>
    public class AnnouncmentManager : NetworkBehaviour
    {
        [SerializeField]
        private AudioSource _audioSource;
        [SerializeField]
        private AudioClip[] _clips;

        [Server]
        public void Say(AnnouncmentType type)
        {
            RpcSay(type);
        }

        [ClientRpc]
        private void RpcSay(AnnouncmentType type)
        {
            _audioSource.Stop();
            _audioSource.PlayOneShot(_clips[(int)type]);
        }
    }
}
