/*
 * Base for networked players: on the server it binds the owning connection's session Member at
 * start and clears its PlayerObject at stop.
 */
using System;
using UnityEngine;
using Mirror;
using FacilityManager.Server;
using FacilityManager.Client;

namespace FacilityManager.Behaviours
{
    public abstract class Player : NetworkBehaviour
    {
        public Member Member { get; private set; }
        public abstract PlayerType Type { get; }

        public override void OnStartServer()
        {
            base.OnStartServer();
            Member = Game.Session.GetMember(connectionToClient);
        }

        public override void OnStopServer()
        {
            base.OnStopServer();
            Member.PlayerObject = null;
        }

        public void DisplayHint(string message, float duration = 1.0f)
        {
            // Goes to the owning connection only, on channel 0.
            connectionToClient.Send(new DisplayHintMessage { Message = message, Duration = duration }, 0);
        }
    }
}
