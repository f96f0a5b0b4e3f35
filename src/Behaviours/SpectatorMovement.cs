/*
 * Free-fly movement for the local spectator. Each frame, raw axis input adds to a velocity that is
 * applied in local space and then eased back toward zero.
 */
using FacilityManager.Client;
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class SpectatorMovement : NetworkBehaviour
    {
        [SerializeField] 
        private float _speed = 1f;
        private Vector3 _velocity;
        private void Update()
        {
            if (!isLocalPlayer)
                return;
            
            // Input is ignored while paused, but _velocity keeps its value until the next unpaused
            // frame.
            if (ClientManager.Ui.IsGamePaused)
                return;

            float zAxis = Input.GetAxisRaw("Vertical");
            float xAxis = Input.GetAxisRaw("Horizontal");

            // Input adds _speed per frame instead of setting the velocity, so holding a key builds
            // speed against the decay below.
            _velocity += new Vector3(xAxis, 0f, zAxis) * _speed;

            if (_velocity != Vector3.zero)
            {
                Vector3 nextPosition = transform.TransformDirection(_velocity);
                transform.position += nextPosition * Time.deltaTime;
                // Lerp clamps its factor, so at 60 fps (t ≈ 0.1) about 10% of the velocity is lost
                // each frame, and at 6 fps or slower it drops to zero in one step.
                _velocity = Vector3.Lerp(_velocity, Vector3.zero, Time.deltaTime * 6f);
            }
        }
    }
}
