/*
 * An interactable button whose lighter material fades between configured materials on every
 * client. The server's OnInteract fires the onUnlock event, then asks all clients to flash the
 * success material and fade back. RpcFadeTo and RpcFadeToAndBack let other server code drive the
 * same look. Each fade stops the running coroutines first, so a new request cuts off the one in
 * progress. The renderer is fetched in OnStartClient, before any fade can run.
 */
using Mirror;
using UnityEngine;
using UnityEngine.Events;

using FacilityManager.Server;

namespace FacilityManager.Behaviours
{
    public class AnimatedButton : Interactable
    {
        [SerializeField]
        private UnityEvent onUnlock;

        [HeaderAttribute("Animation parameters")]
        [SerializeField]
        protected AnimatedButtonData buttonData;
        [SerializeField]
        private bool needToAnimate = true;

        private Renderer _lighterRenderer;

        public override void OnStartClient()
        {
            _lighterRenderer = GetComponent<Renderer>();
            FadeTo(FadeType.Default);
        }

        [Server]
        public override void OnInteract(Item heldItem, LivingPlayer interacter)
        {
            onUnlock.Invoke();

            RpcFadeToAndBack(FadeType.Successfull);
        }

        [ClientRpc]
        public void RpcFadeTo(FadeType fadeType)
        {
            FadeTo(fadeType);
        }

        [ClientRpc]
        public void RpcFadeToAndBack(FadeType fadeType)
        {
            FadeToAndBack(fadeType);
        }

        [Client]
        private void FadeTo(FadeType fadeType)
        {
            // With animation turned off, fade RPCs still arrive but leave the lighter as it is.
            if (!needToAnimate)
            {
                return;
            }

            StopAllCoroutines();
            StartCoroutine(AnimateLighter(buttonData.GetMaterial(fadeType), false));
        }

        [Client]
        private void FadeToAndBack(FadeType fadeType)
        {
            if (!needToAnimate)
            {
                return;
            }

            StopAllCoroutines();
            StartCoroutine(AnimateLighter(buttonData.GetMaterial(fadeType), true));
        }

        /// <summary>
        /// Each loop blends from the starting material toward the target, weighted by the curve at
        /// i. Since i grows by twice the frame time, a blend takes about half a second; at 60 fps,
        /// i passes 1 after 30 frames. With returnDefaultMaterial set, it holds for 0.5 s and then
        /// blends from the target back to the default material.
        /// </summary>
        private System.Collections.IEnumerator AnimateLighter(Material goalMaterial, bool returnDefaultMaterial)
        {
            AnimationCurve animationCurve = buttonData.AnimationCurve;
            Material currentMaterial = _lighterRenderer.materials[0];

            for (float i = 0; i < 1; i += Time.deltaTime * 2)
            {
                _lighterRenderer.materials[0].Lerp(currentMaterial, goalMaterial, animationCurve.Evaluate(i));
                yield return null;
            }

            if (!returnDefaultMaterial)
                yield break;

            yield return new WaitForSeconds(0.5f);

            Material endMaterial = buttonData.GetMaterial(FadeType.Default);

            for (float i = 0; i < 1; i += Time.deltaTime * 2)
            {
                _lighterRenderer.materials[0].Lerp(goalMaterial, endMaterial, animationCurve.Evaluate(i));
                yield return null;
            }
        }

        public enum FadeType
        {
            Default,
            Successfull,
            AccessDenied
        }
    }
}
