/*
 * Base for players who have health, can interact with objects and can die. On start the server
 * sets health from the player's properties and sends it to the owning client after every change.
 * When health reaches zero, Die runs once: it removes the player object, records the kill and
 * checks for the end of the round. On the local client, spawning wires up the camera and status,
 * and pressing E sends the camera direction to the server, which casts a ray and triggers the
 * Interactable it hits.
 */
using FacilityManager.Client;
using FacilityManager.Server;
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public abstract class LivingPlayer : Player
    {
        /// <summary>
        /// Checked by the inventory commands before they act.
        /// </summary>
        public bool CanInteract = true;

        [Header("Interaction properties")]
        [SerializeField]
        private float _interactionDistance = 2.5f;
        
        [SerializeField]
        private PlayerProperties _properties;

        [SerializeField]
        private LayerMask _interactionMask;

        /// <summary>
        /// Set by Die so that later damage cannot record a second death.
        /// </summary>
        private bool _isDead;

        public int Health { get; private set; }
        public int MaxHealth { get; private set; }
        
        public RagdollBehaviour RagdollBehaviour { get; private set; }
        public PlayerProperties Properties => _properties;
        
        public PlayerClass Class => _properties.Class;
        
        protected float InteractionDistance => _interactionDistance;
        protected LayerMask InteractionMask => _interactionMask;

        protected virtual void Awake()
        {
            RagdollBehaviour = GetComponent<RagdollBehaviour>();
        }

        public override void OnStartServer()
        {
            base.OnStartServer();
            
            MaxHealth = _properties.MaxHealth;
            Health = MaxHealth;
            SendHealthUpdate();
        }

        public override void OnStartClient()
        {
            base.OnStartClient();

            if (isLocalPlayer)
            {
                ClientManager.LocalPlayer = this;
                EventBus.Post("PlayerSpawned");
                RagdollBehaviour.Ragdoll.SetupCamera();
                ClientManager.Camera.SetPlayer(transform);
                ClientManager.SetDiscordStatus("Playing as " + _properties.Class);
            }
        }

        public override void OnStopClient()
        {
            base.OnStopClient();

            if (isLocalPlayer)
            {
                ClientManager.LocalPlayer = null;
                EventBus.Post("PlayerDespawned");
                ClientManager.Camera.SetPlayer(null);
            }

            // This runs on every client, not just the owner, so every copy of the body drops its
            // held item and turns into a ragdoll.
            if (this is HumanPlayer)
                RagdollBehaviour.Ragdoll.HideHeldItem();
            RagdollBehaviour.Ragdoll.EnableRagdoll();
        }

        protected virtual void Update()
        {
            if (!isLocalPlayer)
                return;
            
            if (ClientManager.Ui.IsGamePaused)
                return;
            
            if (Input.GetKeyDown(KeyCode.E))
                CmdInteract(RagdollBehaviour.CameraTransform.forward);
        }

        public void Heal(int amount)
        {
            if (amount < 1)
                return;
            
            // The attacker argument only matters if the clamped result reaches zero.
            SetHealth(Health + amount, PlayerClass.WaitingPlayer);
        }

        public void Hurt(int amount, PlayerClass killer)
        {
            if (amount < 1)
                return;
            
            SetHealth(Health - amount, killer);
        }

        public void SetHealth(int newHealth, PlayerClass attacker)
        {
            Health = newHealth;
            // Example: with Health 30 and MaxHealth 100, Hurt(50) gives -20, which clamps to 0 and
            // calls Die with the killer.
            Health = Mathf.Clamp(Health, 0, MaxHealth);

            if (Health == 0)
                Die(attacker);
            
            SendHealthUpdate();
        }

        public void SetMaxHealth(int newMaxHealth)
        {
            if (newMaxHealth < 1)
                return;

            MaxHealth = newMaxHealth;
            // Lowering the maximum clamps current health. Example: health 80 with a new maximum of
            // 50 becomes 50.
            Health = Mathf.Clamp(Health, 0, MaxHealth);
            SendHealthUpdate();
        }

        public void Die(PlayerClass attacker)
        {
            // A player dies once: further hits before the object is destroyed change nothing.
            if (_isDead)
                return;
            _isDead = true;

            // The death message goes out before the player object is removed from the connection.
            connectionToClient.Send(new DisplayDeathMessage());
            NetworkServer.RemovePlayerForConnection(connectionToClient, true);
            Game.Session.Summary.Kills.Add(new SessionSummary.Kill(attacker, _properties.Class));
            Game.Session.Summary.CalculateRoundEnding();
        }

        [Command]
        protected virtual void CmdInteract(Vector3 cameraDirection)
        {
            // The ray starts at the server's copy of the camera position and uses the client's
            // direction; distance and layer mask limit what it can hit.
            Ray ray = new Ray(RagdollBehaviour.Ragdoll.CameraPosition, cameraDirection);

            if (!Physics.Raycast(ray, out RaycastHit hit, _interactionDistance, _interactionMask.value))
                return;

            GameObject hitObject = hit.transform.gameObject;
            // Only the first hit object within the mask counts, and it must be tagged
            // Interactable.
            if (!hitObject.CompareTag("Interactable")) return;
            hitObject.GetComponent<Interactable>().OnInteract(null, this);
        }

        private void SendHealthUpdate()
        {
            // Only the server sends updates, so these setters change nothing on the owning
            // client's side when called on a client.
            if (!isServer) return;
            connectionToClient.Send(new UpdateHealthMessage
            {
                Health = Health,
                MaxHealth = MaxHealth
            });
        }
    }
}
