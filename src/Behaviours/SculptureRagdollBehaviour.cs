/*
 * Extends the ragdoll speed setter so each speed change also goes to clients as a ClientRpc, which
 * pauses or resumes the moving sound.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class SculptureRagdollBehaviour : RagdollBehaviour
    {
        [SerializeField] 
        private AudioSource _movingAudio;

        public override void SetMovingSpeed(float speed)
        {
            base.SetMovingSpeed(speed);
            RpcUpdateAudioState(speed);
        }

        [ClientRpc]
        private void RpcUpdateAudioState(float speed)
        {
            // The 0.01 threshold splits still from moving, and checking isPlaying means repeating
            // the same speed changes nothing.
            if (speed < 0.01f && _movingAudio.isPlaying)
            {
                _movingAudio.Pause();
            }

            if (speed >= 0.01f && !_movingAudio.isPlaying)
            {
                _movingAudio.Play();
            }
        }
    }
}
