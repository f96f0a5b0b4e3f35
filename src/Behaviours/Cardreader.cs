/*
 * A button that gates its base action on a keycard check and plays swipe and result sounds on
 * every client. An SCP player is let through or refused by the scpCanInteract flag alone. Anyone
 * else needs a held Keycard whose access rules share at least one granted area with this reader's
 * rules. On success, the granted sound plays and the base interaction fires the event and flashes
 * the success material. On refusal, the player sees a three-second hint, and the reader flashes
 * the denied material and plays the denied sound.
 */
using UnityEngine;
using Mirror;

using FacilityManager.Server;

namespace FacilityManager.Behaviours
{
    [RequireComponent(typeof(AudioSource))]
    public class Cardreader : AnimatedButton
    {
        [HeaderAttribute("Cardreader paramaters")]
        [SerializeField]
        private CardreaderAccess _cardreaderAccessRules;
        [SerializeField]
        private bool scpCanInteract;

        private AudioSource _audioSource;

        public override void OnStartClient()
        {
            base.OnStartClient();

            _audioSource = GetComponent<AudioSource>();
        }

        public override void OnInteract(Item heldItem, LivingPlayer interacter)
        {
            if (interacter.Type == PlayerType.Scp)
            {
                if (scpCanInteract)
                {
                    RpcPlaySound(SoundType.AccessGrantedSound);

                    base.OnInteract(heldItem, interacter);
                }
                else
                {
                    NotifyAccessDenied(interacter);
                }

                return;
            }

            if (heldItem == null || !(heldItem is Keycard))
            {
                NotifyAccessDenied(interacter);
                return;
            }

            // The swipe sound plays before the check, so a refused card is heard swiping and then
            // denied; the Stop call in RpcPlaySound cuts the swipe off.
            RpcPlaySound(SoundType.SwipeSound);

            if (!HaveAccess(heldItem as Keycard))
            {
                NotifyAccessDenied(interacter);
                return;
            }

            RpcPlaySound(SoundType.AccessGrantedSound);

            base.OnInteract(heldItem, interacter);
        }

        private void NotifyAccessDenied(LivingPlayer interacter)
        {
            interacter.DisplayHint("access_denied", 3f);
            RpcFadeToAndBack(FadeType.AccessDenied);
            RpcPlaySound(SoundType.AccessDeniedSound);
        }

        private bool HaveAccess(Keycard keycard)
        {
            return _cardreaderAccessRules.HaveAccess(keycard.AccessRules);
        }

        [ClientRpc]
        private void RpcPlaySound(SoundType soundType)
        {
            AudioClip clip = buttonData.GetSound(soundType);

            if (clip == null)
                return;

            _audioSource.Stop();
            _audioSource.PlayOneShot(clip);
        }

        public enum SoundType
        {
            SwipeSound,
            AccessGrantedSound,
            AccessDeniedSound
        }
    }
}
