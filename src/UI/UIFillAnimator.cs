/*
 * Animates an Image's fillAmount from its current value to a target over AnimationDuration seconds
 * along interpolationCurve. Calling again stops the running animation and starts from the current
 * fill.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI
{
    [RequireComponent(typeof(Image))]
    public class UIFillAnimator : MonoBehaviour
    {
        public float AnimationDuration = 1f;
        [SerializeField]
        private AnimationCurve interpolationCurve;
        private Image image;

        public void AnimateToValue(float value)
        {
            // The Image is fetched on the first call and cached.
            image = image ?? GetComponent<Image>();
            StopAllCoroutines();
            StartCoroutine(StartAnimating(image.fillAmount, value));
        }

        private IEnumerator StartAnimating(float startValue, float goalValue)
        {
            // The curve is sampled at i; after i passes 1, the final assignment sets the goal
            // exactly.
            for (float i = 0; i <= 1; i += Time.deltaTime / AnimationDuration)
            {
                image.fillAmount = Mathf.Lerp(
                    startValue,
                    goalValue,
                    interpolationCurve.Evaluate(i));

                yield return null;
            }

            image.fillAmount = goalValue;
        }
    }
}
