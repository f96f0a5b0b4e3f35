/*
 * Shows or hides the mouse cursor, locking it while hidden. The static method can be called from
 * anywhere, and the component applies the inspector choice on Start.
 */
using UnityEngine;

namespace FacilityManager.Utils
{
    public class CursorUtils : MonoBehaviour
    {
        [SerializeField]
        private bool _visibleOnStart = true;
        
        private void Start()
        {
            SetCursorVisible(_visibleOnStart);
        }

        public static void SetCursorVisible(bool isVisible)
        {
            Cursor.visible = isVisible;
            // A visible cursor is always unlocked, and a hidden one is always locked.
            Cursor.lockState = isVisible ? CursorLockMode.None : CursorLockMode.Locked;
        }
    }
}
