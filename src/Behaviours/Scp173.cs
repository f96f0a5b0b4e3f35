/*
 * Server-checked instant-kill attack for an SCP player. A left click on the owning client sends
 * the camera direction to the server. The server raycasts from the ragdoll's camera position
 * within _attackDistance, kills a Human-type player it hits and plays the neck snap on all
 * clients. When the object stops on a still-active server, a containment announcement is made.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class Scp173 : LivingPlayer
    {
        [SerializeField] private LayerMask _attackMask;

        [Header("Attack properties")] [SerializeField]
        private float _attackDistance = 2.5f;

        [Header("Audio properties")] [SerializeField]
        private AudioSource _neckSnapAudio;

        public override PlayerType Type => PlayerType.Scp;

        public SculptureMovement Movement { get; private set; }

        public override void OnStartServer()
        {
            base.OnStartServer();
            Movement = GetComponent<SculptureMovement>();
        }

        public override void OnStopServer()
        {
            base.OnStopServer();
            if (!NetworkServer.active)
            {
                return;
            }

            Game.Announcer.Say(AnnouncmentType.Scp173Contained);
        }

        protected override void Update()
        {
            base.Update();

            if (!isLocalPlayer)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                CmdAttack(RagdollBehaviour.CameraTransform.forward);
            }
        }

        [Command]
        private void CmdAttack(Vector3 cameraDirection)
        {
            // The ray origin is taken on the server; only the direction comes from the client.
            Ray ray = new Ray(RagdollBehaviour.Ragdoll.CameraPosition, cameraDirection);

            if (Physics.Raycast(ray, out RaycastHit hit, _attackDistance, _attackMask))
            {
                GameObject hittedObject = hit.transform.gameObject;

                // Only objects tagged Player whose LivingPlayer is Human can be killed; other SCPs
                // are ignored.
                if (!hittedObject.CompareTag("Player"))
                {
                    return;
                }

                LivingPlayer player = hittedObject.GetComponent<LivingPlayer>();

                if (player.Type != PlayerType.Human)
                {
                    return;
                }

                player.Die(Class);
                RpcPlayNeckSnap();
            }
        }

        [ClientRpc]
        private void RpcPlayNeckSnap()
        {
            _neckSnapAudio.Play();
        }
    }
}
