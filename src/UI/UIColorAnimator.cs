/*
 * Animates a Graphic's color toward a point between zeroColor and fillColor; e.g. a value of 0.5
 * targets their midpoint. Each call stops the running animation and starts from the current color,
 * blending along interpolationCurve over AnimationDuration seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI
{
    [RequireComponent(typeof(Graphic))]
    public class UIColorAnimator : MonoBehaviour
    {
        public float AnimationDuration = 1f;
        [SerializeField]
        private AnimationCurve interpolationCurve;
        [SerializeField]
        private Color zeroColor;
        [SerializeField]
        private Color fillColor;

        private Graphic uiGraphic;

        public void AnimateToValue(float value)
        {
            // The component is fetched on the first call and cached.
            if (uiGraphic == null)
            {
                uiGraphic = GetComponent<Graphic>();
            }
            StopAllCoroutines();
            // Starting from the current color lets an interrupted animation carry on from where it
            // stopped.
            StartCoroutine(StartAnimating(uiGraphic.color, value));
        }

        private IEnumerator StartAnimating(Color startValue, float _goalValue)
        {
            // Color.Lerp clamps its factor, so values outside 0..1 give zeroColor or fillColor.
            var goalValue = Color.Lerp(zeroColor, fillColor, _goalValue);

            // The loop stops before i reaches 1, so the exact goal color is set after it.
            for (float i = 0; i < 1; i += Time.deltaTime / AnimationDuration)
            {
                uiGraphic.color = Color.Lerp(
                    startValue,
                    goalValue,
                    interpolationCurve.Evaluate(i));

                yield return null;
            }
            uiGraphic.color = goalValue;
        }
    }
}
