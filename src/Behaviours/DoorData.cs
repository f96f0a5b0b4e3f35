/*
 * A shared asset of per-door settings that Door reads: the lockout after a toggle, the open and
 * close clips, and the animator trigger names.
 */
using UnityEngine;

namespace FacilityManager.Behaviours
{
    [CreateAssetMenu(menuName = "Facility Manager/Door Data")]
    public class DoorData : ScriptableObject
    {
        [Header("Basic parameters")]
        [SerializeField]
        private float movingCooldown = 1.33f;

        [Header("Door sounds")]
        [SerializeField]
        private AudioClip openSound;
        [SerializeField]
        private AudioClip closeSound;

        [Header("Animation triggers")]
        [SerializeField]
        private string openTrigger;
        [SerializeField]
        private string closeTrigger;

        public string OpenTrigger => openTrigger;
        public string CloseTrigger => closeTrigger;
        public float MovingCooldown => movingCooldown;

        public AudioClip OpenSound => openSound;
        public AudioClip CloseSound => closeSound;
    }
}
