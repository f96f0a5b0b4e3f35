/*
 * Shows or hides a CanvasGroup at once, with no animation, setting alpha, interactivity and
 * raycast blocking together.
 */
using UnityEngine;

namespace FacilityManager.UI
{
    public static class UIExtensions
    {
        public static void SetState(this CanvasGroup group, bool enabled)
        {
            group.alpha = enabled ? 1 : 0;
            group.interactable = enabled;
            group.blocksRaycasts = enabled;
        }
    }
}    
