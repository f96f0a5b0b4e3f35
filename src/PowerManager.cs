/*
 * Switches the facility's lamps on or off from the server, and on each client fades one shared
 * emissive material between two colors. SetState records the requested state and arms a cooldown.
 * After _switchingTime the delayed UpdateState sends RpcSetPower, which switches each lamp and
 * starts StartAnimating on every client. Only one switch can be pending at a time, because further
 * SetState calls are ignored until UpdateState clears the cooldown. SetLightColor is a separate
 * client-side path that only tints the lamps.
 */
using System.Collections;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

namespace FacilityManager
{
    using Client;
    
    public class PowerManager : NetworkBehaviour
    {
        [SerializeField, Header("Animation timing")]
        private float _animationDuration;
        [SerializeField]
        private AnimationCurve _animationCurve;
        [SerializeField, ColorUsage(true, true), Header("Animation colors")]
        private Color offColor;
        [SerializeField, ColorUsage(true, true)]
        private Color onColor;
        [SerializeField, Header("Materials")]
        private Material _ezLampMaterial;
        [SerializeField, Header("All lamps")]
        private Lamp[] _lamps;
        [SerializeField, Header("Turning on/off time")]
        private float _switchingTime;
        private bool _isEnabled = true;
        private bool _isCooldown;

        private void OnDestroy()
        {
            // Puts the shared material back to the on color when this component is destroyed, so a
            // fade cut off midway does not leave it dimmed.
            _ezLampMaterial.SetColor("_EmissionColor", onColor);
        }
        
        [Server]
        public void SetState(bool enabled)
        {
            // While a switch is pending, new requests are dropped, not queued. A request equal to
            // the current or pending state is dropped as well.
            if (_isCooldown) return;
            if (_isEnabled == enabled) return;
            
            // _isEnabled is written at once, so the delayed UpdateState sends the requested value,
            // and a repeat request with the same value is filtered out above.
            Invoke(nameof(UpdateState), _switchingTime);
            _isEnabled = enabled;
            _isCooldown = true;
        }

        private void UpdateState()
        {
            RpcSetPower(_isEnabled);
            _isCooldown = false;
        }

        [ClientRpc]
        private void RpcSetPower(bool enabled)
        {
            foreach (var lamp in _lamps)
            {
                lamp.SwitchToState(enabled);
            }
            // Stops a fade still running from an earlier switch, so two coroutines never write the
            // material in the same frame.
            StopAllCoroutines();
            StartCoroutine(StartAnimating(enabled ? 1 : 0));
        }
        
        private IEnumerator StartAnimating(float goalValue)
        {
            var startColor = _ezLampMaterial.GetColor("_EmissionColor");
            var goalColor = Color.Lerp(offColor, onColor, goalValue);

            // i advances by frame time divided by duration. For example, a 2 s duration at 60 fps
            // adds about 0.0083 per frame, so the fade takes about 120 frames. The loop ends
            // before i reaches 1, so the line after it sets goalColor exactly.
            for (var i = 0f; i < 1f; i += Time.deltaTime / _animationDuration)
            {
                _ezLampMaterial.SetColor("_EmissionColor", Color.Lerp(startColor, goalColor, _animationCurve.Evaluate(i)));
                yield return null;
            }
            _ezLampMaterial.SetColor("_EmissionColor", goalColor);
        }
        
        [Client]
        public void SetLightColor(Color color)
        {
            foreach (var lamp in _lamps)
            {
                lamp.SetColor(color);
            }
        }
        
        [ContextMenu("Find all lamps")]
        private void FindAllLamps()
        {
            _lamps = FindObjectsOfType<Lamp>();
        }
    }
}
