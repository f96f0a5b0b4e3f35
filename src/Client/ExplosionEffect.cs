/*
 * Plays a one-off explosion. Show detaches the object from its parent, resets its rotation, starts
 * the visual effect and fades the attached Light to zero along _lightInterpolation over
 * _lightDuration seconds. The object then lives _secondsToLive more seconds and destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

namespace FacilityManager.Client
{
    public class ExplosionEffect : MonoBehaviour
    {
        [Header("Effect parameters")]
        [SerializeField] private float _secondsToLive = 1f;
        [SerializeField] private float _lightDuration = 1f;
        [SerializeField] private AnimationCurve _lightInterpolation;
        [SerializeField] private VisualEffect _explosionVfx;
    
        private Light _light;

        private void Start()
        {
            _light = GetComponent<Light>();
        }

        public void Show()
        {
            transform.SetParent(null);
            transform.rotation = Quaternion.identity;
            StartCoroutine(StartAnimating(0f));
            _explosionVfx.Play();
        }

        private IEnumerator StartAnimating(float goalValue)
        {
            _light.enabled = true;
            float startValue = _light.intensity;
            // Each frame t grows by that frame's share of the duration; for example, a 0.02 s
            // frame with a 0.5 s duration adds 0.04.
            for (float t = 0f; t <= 1f; t += Time.deltaTime / _lightDuration)
            {
                _light.intensity = Mathf.Lerp(startValue, goalValue, _lightInterpolation.Evaluate(t));

                yield return null;
            }
            
            // The loop can end with t just past 1 before the curve reaches the goal, so the final
            // intensity is set here.
            _light.intensity = goalValue;
            
            yield return new WaitForSeconds(_secondsToLive);

            Destroy(gameObject);
        }
    }
}
