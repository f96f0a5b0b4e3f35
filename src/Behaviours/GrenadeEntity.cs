/*
 * Runs a grenade's fuse, explosion and bounce sound. Throw pushes the grenade with a far or near
 * velocity, while Ignite only starts the fuse; both record the thrower's class and call Explode
 * after the fuse time. Explode hurts players, chain-ignites nearby dropped grenades, pushes
 * rigidbodies, then destroys itself on the network, which shows the explosion effect on each
 * client as the object stops there.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class GrenadeEntity : NetworkBehaviour
    {
        [Header("Throwing parameters")]
        [SerializeField] private Vector3 _farThrowDirection;
        [SerializeField] private Vector3 _nearThrowDirection;

        [Header("Explosion parameters")]
        [SerializeField] private Client.ExplosionEffect _explosionEffects;
        [SerializeField] private LayerMask _explosionLayermask;
        [SerializeField] private float _explosionForce;
        [SerializeField] private float _explosionTime;

        [Header("Explosion damage parameters")]
        [SerializeField] private AnimationCurve _explosionDamageCurve;
        [SerializeField] private int _maxDamage;

        [Header("Explosion radiuses")]
        [SerializeField] private float _fullExplosionRadius;
        [SerializeField] private float _damageExplosionRadius;
        [SerializeField] private float _grenadeIgnitionRadius;

        private PlayerClass _throwerClass;
        private AudioSource _audio;

        private void Awake() => _audio = GetComponent<AudioSource>();

        public override void OnStopClient() => _explosionEffects.Show();

        /// <summary>
        /// Ignite grenade
        /// </summary>
        /// <param name="throwerClass">Who ignite grenade</param>
        public void Ignite(PlayerClass throwerClass)
        {
            _throwerClass = throwerClass;
            // Used for chain ignition inside Explode, where the new grenade gets no throw force.
            Invoke(nameof(Explode), _explosionTime);
        }

        /// <summary>
        /// Throw grenade
        /// </summary>
        /// <param name="thrower">Who throwing grenade</param>
        /// <param name="farThrow">False if grenade will be thrown at short distance</param>
        public void Throw(PlayerClass thrower, bool farThrow)
        {
            _throwerClass = thrower;

            var direction = farThrow ? _farThrowDirection : _nearThrowDirection;
            // Relative force follows the grenade's own rotation, and VelocityChange ignores mass,
            // so the vector is added directly as velocity.
            GetComponent<Rigidbody>().AddRelativeForce(direction, ForceMode.VelocityChange);

            Invoke(nameof(Explode), _explosionTime);
        }

        private void Explode()
        {
            // Gathers colliders in the full radius; players and dropped grenades must also pass
            // their own distance checks below, measured to each collider's transform position.
            var colliders = Physics.OverlapSphere(transform.position, _fullExplosionRadius, _explosionLayermask.value);
            foreach (var collider in colliders)
            {
                Rigidbody rb = collider.attachedRigidbody;
                float distance = Vector3.Distance(collider.transform.position, transform.position);

                // If it's a player or an item, check if it's close enough to be affected.
                if (collider.CompareTag(Tags.Player) && distance <= _damageExplosionRadius)
                {
                    // Use custom curve to reduce damage
                    float damageCurvePoint = (_damageExplosionRadius - distance) / _damageExplosionRadius;
                    // Example: with a damage radius of 5 and a distance of 2, the curve input is
                    // (5 - 2) / 5 = 0.6, so a player at the centre gives 1 and one at the edge
                    // gives 0.
                    damageCurvePoint = _explosionDamageCurve.Evaluate(damageCurvePoint);

                    // Calculate damage multiplier
                    var player = collider.GetComponent<LivingPlayer>();
                    // Humans take double damage: if the curve returns 0.6 and max damage is 100, a
                    // human takes 120 and others 60, truncated toward zero by the int cast.
                    float damageMultiplier = (player.Type == PlayerType.Human) ? 2 : 1;

                    player.Hurt((int)(_maxDamage * damageCurvePoint * damageMultiplier), _throwerClass);
                }
                else if (collider.CompareTag(Tags.PickableItem) && distance <= _grenadeIgnitionRadius && collider.GetComponent<ItemDrop>().Reference.Type == ItemType.Grenade)
                {
                    // Replaces the dropped grenade item with a live grenade at the same pose,
                    // ignited with the same thrower class so its damage is credited the same way.
                    var grenade = Server.EntitySpawner.SpawnGrenade();
                    grenade.transform.position = collider.transform.position;
                    grenade.transform.rotation = collider.transform.rotation;
                    NetworkServer.Destroy(collider.gameObject);
                    NetworkServer.Spawn(grenade.gameObject);
                    grenade.Ignite(_throwerClass);
                    // Points rb at the new grenade so it, rather than the destroyed item, receives
                    // the push.
                    rb = grenade.GetComponent<Rigidbody>();
                }

                if (rb != null)
                    rb.AddExplosionForce(_explosionForce, transform.position, _fullExplosionRadius, 3f, ForceMode.VelocityChange);
            }

            NetworkServer.Destroy(gameObject);
        }

        private void OnCollisionEnter(Collision other)
        {
            if (!isServer)
                return;

            // Only collisions with objects on the default layer with a noticeable impulse play a
            // sound, so resting contact stays silent.
            if (other.gameObject.layer != default)
                return;

            if (other.impulse.magnitude < 0.1f)
                return;

            // The pitch is picked once on the server, so every client plays the same pitch.
            RpcPlaySound(Random.Range(0.9f, 1f));
        }

        [ClientRpc]
        private void RpcPlaySound(float pitch)
        {
            _audio.pitch = pitch;
            _audio.Play();
        }
    }
}
