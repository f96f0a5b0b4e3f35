/*
 * Drives first-person effects: animator triggers that show and hide an explosion, and a 420-J
 * volume object slid along its local z axis by a curve. Self is set in Awake so other code can
 * reach the instance. Each spawn event, for a player or a spectator, hides the explosion and
 * deactivates the volume, so effects from before the spawn don't carry over.
 */
using System.Collections;
using UnityEngine;

namespace FacilityManager.Client
{
    public class FPAnimations : MonoBehaviour
    {
        public static FPAnimations Self { get; private set; }

        [Header("420-J animation parameters")]
        [SerializeField] private AnimationCurve animationCurve;
        [SerializeField] private float animationLength = 3f;

        [Header("Other objects")]
        [SerializeField] private GameObject volume420J;

        private Animator _animator;

        private void Awake()
        {
            Self = this;
            _animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            EventBus.Subscribe("PlayerSpawned", OnPlayerSpawned);
            EventBus.Subscribe("SpectatorSpawned", OnPlayerSpawned);
        }

        private void OnDisable()
        {
            EventBus.Unsubscribe("PlayerSpawned", OnPlayerSpawned);
            EventBus.Unsubscribe("SpectatorSpawned", OnPlayerSpawned);
        }

        public void Explode()
        {
            _animator.SetTrigger("Explode");
        }

        public void HideExplosion()
        {
            _animator.SetTrigger("HideExplosion");
        }

        public void Activate420JEffect()
        {
            // Slides the volume in from z = -0.3 to 0. Disable420JEffect runs the reverse, and the
            // volume stays active at -0.3 until a spawn event deactivates it.
            StartCoroutine(Animate420JEffect(new Vector3(0, 0, -0.3f), new Vector3(0, 0, 0)));
        }

        public void Disable420JEffect()
        {
            StartCoroutine(Animate420JEffect(new Vector3(0, 0, 0), new Vector3(0, 0, -0.3f)));
        }

        private IEnumerator Animate420JEffect(Vector3 startPosition, Vector3 goalPosition)
        {
            volume420J.SetActive(true);

            // t advances by deltaTime / animationLength; with the default 3 s, a 0.03 s frame adds
            // 0.01. There is no final snap, so the last position is the curve value at the last t
            // below 1.
            for (float t = 0; t < 1f; t += (Time.deltaTime / animationLength))
            {
                volume420J.transform.localPosition = Vector3.Lerp(startPosition, goalPosition, animationCurve.Evaluate(t));
                yield return null;
            }
        }

        private void OnPlayerSpawned()
        {
            HideExplosion();
            volume420J.SetActive(false);
        }
    }
}
