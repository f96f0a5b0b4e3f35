/*
 * Fades a Light off and back on using separate curves over one duration, and lets its color be set
 * directly. Start records the initial intensity. DisableLight saves the lit intensity before
 * fading to zero, and EnableLight fades from zero back up to that saved value. SwitchToState stops
 * any running fade first, so only one fade runs at a time and the newest request wins.
 */
using UnityEngine;

namespace FacilityManager.Client
{
    [RequireComponent(typeof(Light))]
    public class Lamp : MonoBehaviour
    {
        [Header("Animating settings")]
        [SerializeField] private float _animationDuration = 1f;
        [SerializeField] private AnimationCurve _disablingCurve;
        [SerializeField] private AnimationCurve _enablingCurve;

        private float _lastIntensity;
        private bool _isLit = true;
        private Light _light;

        private void Start()
        {
            _light = GetComponent<Light>();
            _lastIntensity = _light.intensity;
        }

        public void SwitchToState(bool enabled)
        {
            StopAllCoroutines();
            // Stopping a disable partway leaves _isLit false, so the intensity saved earlier is
            // kept for the next enable.
            StartCoroutine(enabled ? EnableLight() : DisableLight());
        }

        public void SetColor(Color color)
        {
            _light.color = color;
        }

        private System.Collections.IEnumerator DisableLight()
        {
            // This value is saved so that enabling can return to it, only while the light is fully
            // lit: switching off again while off or mid-fade keeps the intensity saved before.
            if (_isLit)
                _lastIntensity = _light.intensity;
            _isLit = false;
            float fadeFrom = _light.intensity;

            for (float t = 0; t < 1f; t += (Time.deltaTime / _animationDuration))
            {
                // LerpUnclamped lets curve values outside 0..1 overshoot; from an intensity of 2,
                // a curve value of -0.2 gives 2.4.
                _light.intensity = Mathf.LerpUnclamped(fadeFrom, 0, _disablingCurve.Evaluate(t));
                yield return null;
            }

            _light.intensity = 0;
        }

        private System.Collections.IEnumerator EnableLight()
        {
            // The fade is computed from 0, not from the current intensity, so enabling during a
            // fade restarts at the curve's start value times _lastIntensity.
            for (float t = 0; t < 1f; t += (Time.deltaTime / _animationDuration))
            {
                _light.intensity = Mathf.LerpUnclamped(0, _lastIntensity, _enablingCurve.Evaluate(t));
                yield return null;
            }

            _light.intensity = _lastIntensity;
            // _isLit becomes true only after the full fade, which is how DisableLight tells a
            // fully lit light from a partly faded one.
            _isLit = true;
        }

    }
}
