/*
 * A lit button that calls its elevator and shows whether the elevator is moving. Pressing it only
 * calls the controller, skipping the base event and flash. The controller then sets every button's
 * light: the success material while moving and the default when idle.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class ElevatorButton : AnimatedButton
    {
        [Header("Base parameters")]
        [SerializeField]
        private ElevatorController elevatorController;

        public override void OnInteract(Server.Item heldItem, LivingPlayer interacter)
        {
            elevatorController.Call();
        }

        [Server]
        public void SetIdleState()
        {
            RpcFadeTo(FadeType.Default);
        }

        [Server]
        public void SetMovingState()
        {
            RpcFadeTo(FadeType.Successfull);
        }

        [Server]
        public void SetState(bool isMoving)
        {
            if (isMoving)
            {
                SetMovingState();
                return;
            }

            SetIdleState();
        }
    }
}
