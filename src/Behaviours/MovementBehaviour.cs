/*
 * Drives a networked first-person character. Only the owning client reads input each frame and
 * moves its CharacterController horizontally, then applies jump and gravity itself. It reports
 * speed, grounded state, jumps and landings to the server through commands. The server relays the
 * moving state and the landing sound to clients and feeds speed to the RagdollBehaviour animator.
 * Blocking and speed values are SyncVars, so the server sets them and the local client reads them.
 */
using UnityEngine;
using Mirror;

namespace FacilityManager.Behaviours
{
    [RequireComponent(typeof(CharacterController))]
    public class MovementBehaviour : NetworkBehaviour
    {
        [Header("Sounds")] [SerializeField] private AudioSource _stepSource;

        [SerializeField] private AudioClip _landingSound;

        [Header("Physics settings")] [SerializeField]
        private LayerMask _groundCheckMask;

        [Header("Speed and jump settings")] [SyncVar]
        public bool IsMovementBlocked;

        [SyncVar] public float PlayerSpeed = 2.0f;

        [SyncVar] public float JumpHeight = 1.0f;


        public float SpeedMultiplier = 1.5f;

        [Header("Gravity of the player")] public float GravityScale = -9.81f;


        private CharacterController _controller;

        private Vector3 _playerVelocity;

        private bool _wasGrounded;

        private bool _lastIsGrounded;
        private float _lastSpeed;

        protected RagdollBehaviour RagdollBehaviour { get; private set; }

        private void Awake()
        {
            RagdollBehaviour = GetComponent<RagdollBehaviour>();
            _controller = GetComponent<CharacterController>();
        }
        
        protected virtual void Update()
        {
            if (!isLocalPlayer)
            {
                return;
            }

            if (Client.ClientManager.Ui.IsGamePaused)
                return;

            bool isGrounded = IsGrounded();

            // Clears downward velocity while grounded so gravity does not keep accumulating
            // between frames.
            if (isGrounded && _playerVelocity.y < 0)
            {
                _playerVelocity.y = 0f;
            }

            if (!isGrounded && _wasGrounded)
            {
                _wasGrounded = false;
            }

            // _wasGrounded is cleared on leaving the ground, so the landing command goes out once,
            // on the first grounded frame after being airborne.
            if (isGrounded && !_wasGrounded)
            {
                _wasGrounded = true;
                CmdPlayLandingSound();
            }


            float playerSpeed = PlayerSpeed;
            if (Input.GetKey(KeyCode.LeftShift))
            {
                playerSpeed *= SpeedMultiplier;
            }

            Vector3 inputData = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
            // Rotates input into the character's facing and normalizes it, so diagonal (1,0,1)
            // moves at the same speed as straight input.
            inputData = transform.TransformDirection(inputData).normalized;
            Vector3 inputVelocity = inputData * playerSpeed;

            if (IsMovementBlocked)
            {
                inputVelocity *= 0f;
            }

            float speed = inputVelocity.magnitude;

            CmdUpdateMovingState(speed, isGrounded);


            _controller.Move(inputVelocity * Time.deltaTime);


            if (!IsMovementBlocked && Input.GetKeyDown(KeyCode.Space) && isGrounded)
            {
                // Takeoff speed sqrt(h * -3 * g): with JumpHeight 1 and GravityScale -9.81 this is
                // sqrt(29.43), about 5.42; GravityScale must stay negative or the root is NaN.
                _playerVelocity.y += Mathf.Sqrt(JumpHeight * -3.0f * GravityScale);

                CmdJump();
            }

            _playerVelocity.y += GravityScale * Time.deltaTime;

            _controller.Move(_playerVelocity * Time.deltaTime);
        }
        
        [ClientRpc]
        protected virtual void RpcUpdateMovingState(bool isMoving) { }

        [Command]
        private void CmdUpdateMovingState(float speed, bool isGrounded)
        {
            // Clients are told the player moves when there is horizontal speed or it is airborne.
            RpcUpdateMovingState(speed != 0f || !isGrounded);

            // The animator receives speed 0 while airborne.
            speed = isGrounded ? speed : 0f;
            
            RagdollBehaviour.SetMovingSpeed(speed);
        }

        [Command(channel = 1)]
        private void CmdJump() => RagdollBehaviour.SetTrigger("Jump");

        [Command(channel = 1)]
        private void CmdPlayLandingSound() => RpcPlayLandingSound();

        [ClientRpc]
        private void RpcPlayLandingSound()
        {
            _stepSource.PlayOneShot(_landingSound);
        }

        private bool IsGrounded()
        {
            // Detects ground only within 0.1 units below the transform's origin, against
            // _groundCheckMask.
            bool grounded = Physics.Raycast(transform.position, -transform.up, 0.1f, _groundCheckMask);
            return grounded;
        }
    }
}
