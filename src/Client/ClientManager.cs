/*
 * Holds one scene-wide instance whose static properties give other code the local camera rig, the
 * game UI and the local player, and turns the local player's despawn into a spectator respawn
 * request. When the "PlayerDespawned" event fires, a flag is set. The next left click while the
 * game is not paused sends one SpawnSpectatorMessage to the server and clears the flag, so further
 * clicks send nothing until the next despawn.
 */
using UnityEngine;
using Mirror;
using FacilityManager.UI;
using FacilityManager.Behaviours;
using FacilityManager.Server;
using FacilityManager.Utils;

namespace FacilityManager.Client
{
    public class ClientManager : MonoBehaviour
    {
        [Header("Camera object")]
        [SerializeField] private MouseLook _mouseLook;

        /// <summary>
        /// Set in Awake with no check, so the last instance to wake is the one that Camera and Ui
        /// read through.
        /// </summary>
        private static ClientManager _singleton;

        public static bool IsPlaying { get { return LocalPlayer != null; } }
        public static MouseLook Camera { get { return _singleton._mouseLook; } }
        public static GameUI Ui { get { return _singleton._gameUi; } }
        public static LivingPlayer LocalPlayer { get; internal set; }

        private GameUI _gameUi;
        private bool _mustBeSpawnedAsSpectator;

        private void Awake()
        {
            _singleton = this;
            _gameUi = GetComponent<GameUI>();
            _mustBeSpawnedAsSpectator = false;

            EventBus.Subscribe("PlayerDespawned", OnPlayerDespawned);
        }

        private void OnDestroy()
        {
            EventBus.Unsubscribe("PlayerDespawned", OnPlayerDespawned);
        }

        private void Update()
        {
            if (Ui.IsGamePaused) return;

            // The flag stays set while paused, so the click is only taken after unpausing.
            if (!_mustBeSpawnedAsSpectator) return;

            if (Input.GetMouseButtonDown(0))
            {
                NetworkClient.Send(new SpawnSpectatorMessage());
                _mustBeSpawnedAsSpectator = false;
            }
        }

        public static void SetDiscordStatus(string status)
        {
            DiscordController.Singleton.Presence.State = status;
            DiscordController.Singleton.UpdatePresence();
        }

        private void OnPlayerDespawned()
        {
            _mustBeSpawnedAsSpectator = true;
        }
    }
}
