/*
 * Fades a CanvasGroup's alpha from its current value to a target over AnimationDuration seconds,
 * shaped by interpolationCurve. Each new request stops the running fade first, so the latest
 * target wins.
 */
using System.Collections;

using UnityEngine;

namespace FacilityManager.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UIAlphaAnimator : MonoBehaviour
    {
        public float AnimationDuration = 1f;
        [SerializeField]
        private AnimationCurve interpolationCurve;
        private CanvasGroup canvasGroup;

        public void AnimateToValue(float value)
        {
            // The component is fetched on the first call and reused afterwards.
            canvasGroup = canvasGroup ?? GetComponent<CanvasGroup>();
            StopAllCoroutines();
            StartCoroutine(StartAnimating(canvasGroup.alpha, value));
        }

        public void SetGroupEnabled(bool enabled)
        {
            // AnimateToValue runs first because it fills the cached canvasGroup used below; input
            // state changes at once while alpha is still fading.
            AnimateToValue(enabled ? 1 : 0);
            canvasGroup.blocksRaycasts = enabled;
            canvasGroup.interactable = enabled;
        }

        private IEnumerator StartAnimating(float startValue, float goalValue)
        {
            // i rises by the frame's share of the duration, e.g. about 60 steps for 1 second at 60
            // fps; once it passes 1 the goal is set exactly.
            for (float i = 0; i <= 1; i += Time.deltaTime / AnimationDuration)
            {
                canvasGroup.alpha = Mathf.Lerp(
                    startValue,
                    goalValue,
                    interpolationCurve.Evaluate(i));

                yield return null;
            }

            canvasGroup.alpha = goalValue;
        }
    }
}
