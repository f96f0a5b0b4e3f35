/*
 * Server-checked bite attack for an SCP player. On a left click the owning client sends its camera
 * direction, and the server raycasts from the ragdoll camera position. A Human-type player it hits
 * takes 45 damage, the Bite animation triggers and further bites are refused for 2.5 seconds. When
 * the object stops on a still-active server, a containment announcement is made.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class Scp939 : LivingPlayer
    {
        [SerializeField] private LayerMask _attackMask;

        [Header("Attack properties")] [SerializeField]
        private float _attackDistance = 2.5f;

        private bool _bitingCooldown;

        public override PlayerType Type => PlayerType.Scp;

        public override void OnStopServer()
        {
            base.OnStopServer();
            if (!NetworkServer.active)
            {
                return;
            }

            Game.Announcer.Say(AnnouncmentType.Scp939Contained);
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
            // Cooldown state exists only on the server, since only this command sets it.
            if (_bitingCooldown)
            {
                return;
            }

            Ray ray = new Ray(RagdollBehaviour.Ragdoll.CameraPosition, cameraDirection);

            if (Physics.Raycast(ray, out RaycastHit hit, _attackDistance, _attackMask))
            {
                GameObject hittedObject = hit.transform.gameObject;

                if (!hittedObject.CompareTag("Player"))
                {
                    return;
                }

                LivingPlayer player = hittedObject.GetComponent<LivingPlayer>();

                if (player.Type != PlayerType.Human)
                {
                    return;
                }

                player.Hurt(45, Class);
                RagdollBehaviour.SetTrigger("Bite");
                // The cooldown starts only after hitting a Human; misses can be retried at once.
                _bitingCooldown = true;
                Invoke(nameof(ResetCooldown), 2.5f);
            }
        }

        private void ResetCooldown()
        {
            _bitingCooldown = false;
        }
    }
}
