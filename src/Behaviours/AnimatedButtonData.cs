/*
 * A shared asset that holds the fade curve, materials and sounds, looked up by enum value.
 * GetMaterial maps each AnimatedButton fade type to one material, and GetSound maps each
 * Cardreader sound type to one clip. A value outside either enum throws ArgumentException. A field
 * left empty in the asset comes back as null, which Cardreader's sound RPC checks for and skips.
 */
using UnityEngine;

using FacilityManager.Utils;

namespace FacilityManager.Behaviours
{
    [CreateAssetMenu(menuName = "Facility Manager/Animated Button Data")]
    public class AnimatedButtonData : ScriptableObject
    {
        [HeaderAttribute("Animation settings")]
        [SerializeField]
        private AnimationCurve animationCurve;

        [HeaderAttribute("Materials")]
        [SerializeField]
        private Material defaultMaterial;
        [SerializeField]
        private Material successfullMaterial;
        [SerializeField]
        private Material accessDeniedMaterial;

        [HeaderAttribute("Sounds")]
        [SerializeField]
        private AudioClip successfullSound;
        [SerializeField]
        private AudioClip accessDeniedSound;
        [SerializeField]
        private AudioClip swipingSound;

        /// <summary>
        /// Sampled with fade progress running from 0 to 1; the result is the blend weight.
        /// </summary>
        public AnimationCurve AnimationCurve => animationCurve;

        public Material GetMaterial(AnimatedButton.FadeType fadeType)
        {
            switch (fadeType)
            {
                case AnimatedButton.FadeType.Default:
                    return defaultMaterial;
                case AnimatedButton.FadeType.Successfull:
                    return successfullMaterial;
                case AnimatedButton.FadeType.AccessDenied:
                    return accessDeniedMaterial;
            }

            // Reached only when an integer outside the three named values is cast to FadeType.
            throw new System.ArgumentException("Got unknown fade type");
        }

        public AudioClip GetSound(Cardreader.SoundType soundType)
        {
            switch (soundType)
            {
                case Cardreader.SoundType.SwipeSound:
                    return swipingSound;
                case Cardreader.SoundType.AccessGrantedSound:
                    return successfullSound;
                case Cardreader.SoundType.AccessDeniedSound:
                    return accessDeniedSound;
            }

            throw new System.ArgumentException("Got unknown sound type");
        }
    }
}
