using UnityEngine;

namespace FacilityManager.Client
{
    /// <summary>
    /// Fades a light off and back on, returning it to the intensity it had before being turned off.
    /// </summary>
    [RequireComponent(typeof(Light))]
    public class Lamp : MonoBehaviour
    {
        [Header("Animating settings")]
        [SerializeField] private float _animationDuration = 1f;
        [SerializeField] private AnimationCurve _disablingCurve;
        [SerializeField] private AnimationCurve _enablingCurve;

        private float _lastIntensity;
        private Light _light;

        private void Start()
        {
            _light = GetComponent<Light>();
        }

        public void SwitchToState(bool enabled)
        {
            // Stopping the running fade first keeps two fades from fighting over the intensity.
            StopAllCoroutines();
            StartCoroutine(enabled ? EnableLight() : DisableLight());
        }

        public void SetColor(Color color)
        {
            _light.color = color;
        }

        private System.Collections.IEnumerator DisableLight()
        {
            // This value is saved so that enabling can return to it. If the light is enabled
            // before ever being disabled, this is 0 and the light stays dark.
            _lastIntensity = _light.intensity;

            for (float t = 0; t < 1f; t += (Time.deltaTime / _animationDuration))
            {
                // LerpUnclamped lets curve values outside 0 to 1 overshoot, for a flicker.
                _light.intensity = Mathf.LerpUnclamped(_lastIntensity, 0, _disablingCurve.Evaluate(t));
                yield return null;
            }

            _light.intensity = 0;
        }

        private System.Collections.IEnumerator EnableLight()
        {
            for (float t = 0; t < 1f; t += (Time.deltaTime / _animationDuration))
            {
                _light.intensity = Mathf.LerpUnclamped(0, _lastIntensity, _enablingCurve.Evaluate(t));
                yield return null;
            }

            _light.intensity = _lastIntensity;
        }

    }
}
