/*
 * Mirror message handlers for a remote admin panel. On the server, each RequestMessage goes to
 * HandleCommand. An Authorization request compares Content with the configured password; on a
 * match it adds the connection to the authorized list, answers AuthSuccessfull and rebroadcasts
 * member info. Any other request from a connection not in that list is dropped, and the rest are
 * dispatched by ExecuteCommand to the session, warhead, power or room systems. On the client, each
 * ResponseMessage from the server is passed on through the OnServerResponsed event.
 */
using System;
using System.Collections.Generic;
using Mirror;

namespace FacilityManager.Server
{
    public class AdminPanel : NetworkBehaviour
    {
        /// <summary>
        /// Request payload whose fields are read according to Type, e.g. GiveItem reads IntArgs[0]
        /// as the item type and IntArgs[1] as the variant, while TeleportToRoom reads Content as a
        /// room name.
        /// </summary>
        public struct RequestMessage : NetworkMessage
        {
            public RequestType Type;
            public int TargetPlayer;
            public string Content;
            public int[] IntArgs;
        }

        public enum RequestType
        {
            Authorization,
            GiveItem,
            Spawn,
            StartRound,
            EndRound,
            SetHealth,
            SetMaxHealth,
            StartWarhead,
            StopWarhead,
            EnablePower,
            DisablePower,
            Kick,
            TeleportToPlayer,
            TeleportToRoom
        }

        public struct ResponseMessage : NetworkMessage
        {
            public ResponseType Type;
            public string Content;
        }

        public enum ResponseType
        {
            AuthSuccessfull,
            AuthFailed,
        }

        /// <summary>
        /// Connections that sent the right password; IsAuthorized checks this list, and GameSession
        /// uses it to flag admins in member info.
        /// </summary>
        private List<NetworkConnection> _authorizedClients;

        /// <summary>
        /// Raised on the client for each ResponseMessage received from the server.
        /// </summary>
        public event Action<ResponseMessage> OnServerResponsed;

        private void Awake()
        {
            // Created in Awake so the list exists before any request can be delivered to
            // HandleCommand.
            _authorizedClients = new List<NetworkConnection>();
        }

        public override void OnStartServer()
        {
            // Requests are only handled on the server; replies are handled on clients through the
            // handler registered in OnStartClient.
            NetworkServer.RegisterHandler<RequestMessage>(HandleCommand);
        }

        public override void OnStartClient()
        {
            NetworkClient.RegisterHandler<ResponseMessage>(HandleServerResponse);
        }

        public bool IsAuthorized(NetworkConnection conn)
        {
            return _authorizedClients.Contains(conn);
        }

        private void HandleServerResponse(ResponseMessage message)
        {
            OnServerResponsed?.Invoke(message);
        }

        private void HandleCommand(NetworkConnection conn, RequestMessage message)
        {
            if (message.Type == RequestType.Authorization)
            {
                // An already authorized connection gets no reply and no second entry in the list.
                if (IsAuthorized(conn)) { return; }
                if (message.Content != ServerConfigLoader.Config.Password)
                {
                    Respond(conn, ResponseType.AuthFailed);

                    return;
                }

                _authorizedClients.Add(conn);
                Respond(conn, ResponseType.AuthSuccessfull);
                // Member info carries an admin flag per member, so all clients get it again once
                // the new admin is in the list.
                Game.Session.SendMemberInfo();

                return;
            }

            // Every other request from an unauthorized connection is silently ignored, with no
            // response sent.
            if (!IsAuthorized(conn)) { return; }
            ExecuteCommand(conn, message);
        }

        private void ExecuteCommand(NetworkConnection conn, RequestMessage message)
        {
            // TargetPlayer is a connection id resolved through Game.Session.GetMember; types
            // without a case here, such as Authorization, do nothing.
            switch (message.Type)
            {
                case RequestType.GiveItem:
                    Game.Session
                        .GetMember(message.TargetPlayer).AddItem(
                            new ItemReference((ItemType)message.IntArgs[0], message.IntArgs[1]));
                    break;
                case RequestType.Spawn:
                    // A class value of 0 is ignored by the panel and spawns nothing.
                    if (message.IntArgs[0] == 0) { break; }
                    Game.Session
                        .GetMember(message.TargetPlayer).SpawnAs((PlayerClass)message.IntArgs[0]);
                    break;
                case RequestType.StartRound:
                    Game.Session.StartSession();
                    break;
                case RequestType.EndRound:
                    // Ends an in-progress round with "NOBODY" as the winner text sent to clients.
                    Game.Session.Finish("NOBODY");
                    break;
                case RequestType.SetHealth:
                    var playerObject = Game.Session.GetMember(message.TargetPlayer).PlayerObject
                        as FacilityManager.Behaviours.LivingPlayer;

                    // Only player objects that are LivingPlayer have health; any other kind is
                    // skipped.
                    if (playerObject == null) { break; }
                    playerObject.SetHealth(message.IntArgs[0], PlayerClass.WaitingPlayer);
                    break;
                case RequestType.SetMaxHealth:
                    var maxHealthPlayer = Game.Session.GetMember(message.TargetPlayer).PlayerObject
                        as FacilityManager.Behaviours.LivingPlayer;

                    if (maxHealthPlayer == null) { break; }
                    maxHealthPlayer.SetMaxHealth(message.IntArgs[0]);
                    break;
                case RequestType.StartWarhead:
                    Game.Warhead.StartCountdown();
                    break;
                case RequestType.StopWarhead:
                    Game.Warhead.StopCountdown();
                    break;
                case RequestType.EnablePower:
                    Game.Power.SetState(true);
                    break;
                case RequestType.DisablePower:
                    Game.Power.SetState(false);
                    break;
                case RequestType.Kick:
                    Game.Session.GetMember(message.TargetPlayer).Kick();
                    break;
                case RequestType.TeleportToPlayer:
                    // Moves the requesting admin, found by conn, to the target's position, whereas
                    // TeleportToRoom moves the target player.
                    var selfTransform = Game.Session.GetMember(conn).PlayerObject
                        .GetComponent<FacilityManager.Behaviours.PlayerTransform>();

                    var targetPosition = Game.Session
                        .GetMember(message.TargetPlayer).PlayerObject.transform.position;

                    selfTransform.RpcTeleport(targetPosition);
                    break;
                case RequestType.TeleportToRoom:
                    var playerTransform = Game.Session
                        .GetMember(message.TargetPlayer).PlayerObject
                        .GetComponent<FacilityManager.Behaviours.PlayerTransform>();

                    var targetRoom = Game.RoomRegistry.GetRoom(message.Content);
                    // A name that no room has is ignored.
                    if (targetRoom == null) { break; }
                    // The point is one unit along the room's local -Z, converted to world space so
                    // it follows the room's rotation; e.g. with unit scale, a room at (10,0,10)
                    // turned 180° about Y gives (10,0,11).
                    var targetRoomPosition = targetRoom.transform.TransformPoint(0, 0, -1);

                    playerTransform.RpcTeleport(targetRoomPosition);
                    break;
            }
        }

        private void Respond(NetworkConnection conn, ResponseType type)
        {
            // Replies carry only the response type; Content stays null.
            conn.Send(new ResponseMessage { Type = type });
        }
    }
}
