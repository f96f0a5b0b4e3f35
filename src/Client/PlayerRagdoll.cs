/*
 * Controls a player's visible body: its animator, the items shown in hand, step sounds, and the
 * switch to a physics ragdoll. While the body is animated, setters pick the keycard material,
 * toggle the flashlight and pass speed to the animator. EnableRagdoll turns the body into free
 * physics objects, removes the animator, detaches the body from its parent, shows the hidable
 * objects and moves the whole hierarchy to _playerBodyLayer. After that, MovingSpeed is ignored.
 * SetupCamera puts the local camera rig at _cameraPlace.
 */
using FacilityManager.Utils;
using UnityEngine;

namespace FacilityManager.Client
{
    public class PlayerRagdoll : MonoBehaviour
    {
        [SerializeField] private Transform[] _hidableObjects;
        [SerializeField] private Transform _cameraPlace;

        [Header("Physics settings")]
        [SerializeField] private Rigidbody[] rigidbodies;
        [SerializeField] private Collider[] colliders;
        [SerializeField] private int _playerBodyLayer;

        [Header("Items in hand")]
        [SerializeField] private Material[] _keycardMaterials;
        [SerializeField] private Renderer keycardRenderer;
        [SerializeField] private Light flashlightLight;
        [SerializeField] private Transform[] allItems;

        [Header("Audio settings")]
        [SerializeField] private AudioSource _stepsAudioSource;
        [SerializeField] private AudioClip[] humanSteps;

        private AudioSource _playerAudio;
        private Animator _animator;

        /// <summary>
        /// The value indexes _keycardMaterials directly, so it must be from 0 to the array length
        /// minus one.
        /// </summary>
        public int KeycardType { set { keycardRenderer.sharedMaterial = _keycardMaterials[value]; } }
        public bool FlashlightEnabled { set { flashlightLight.enabled = value; } }
        public float MovingSpeed { set
            {
                // EnableRagdoll destroys the animator, so speed updates after that are dropped
                // here instead of failing.
                if (_animator == null) return;
                
                _animator.SetFloat("playerSpeed", value);
            }
        }

        public Vector3 CameraPosition { get { return _cameraPlace.position; } }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        [ContextMenu("Enable ragdoll")]
        public void EnableRagdoll()
        {
            foreach (Collider col in colliders)
            {
                col.enabled = true;
            }

            foreach (Rigidbody rb in rigidbodies)
            {
                rb.isKinematic = false;
                rb.useGravity = true;
            }

            // With the animator removed, it no longer poses the bones that the rigidbodies now
            // move.
            if (_animator) Destroy(_animator);

            // Unparenting lets the ragdoll stay where it falls when the former parent moves or is
            // destroyed.
            transform.SetParent(null);
            SetBlokingObjectsVisibility(true);
            gameObject.SetLayerRecursively(_playerBodyLayer);
        }

        public void SetupCamera()
        {
            ClientManager.Camera.PlaceIn(Vector3.zero, _cameraPlace);
        }

        public void SetBlokingObjectsVisibility(bool visible)
        {
            // Objects are hidden by scaling them to zero, not by deactivating them, so they stay
            // active.
            Vector3 size = visible ? Vector3.one : Vector3.zero;
            foreach (Transform hidableObject in _hidableObjects)
            {
                hidableObject.localScale = size;
            }
        }

        public void SetItemsVisiblity(bool isVisible)
        {
            foreach (Transform item in allItems)
            {
                item.gameObject.SetActive(isVisible);
            }
        }

        public void HideHeldItem()
        {
            SetItemsVisiblity(false);
            FlashlightEnabled = false;
        }

        private void PlayStep()
        {
            // The int overload of Random.Range excludes its upper bound, so every clip index can
            // be picked and none past the end. humanSteps needs at least one clip.
            int stepSound = Random.Range(0, humanSteps.Length);
            _stepsAudioSource.PlayOneShot(humanSteps[stepSound]);
        }
    }
}
