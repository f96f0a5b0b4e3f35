/*
 * Toggle bound to vertical sync; the choice is saved in PlayerPrefs under "gfxVsync" and defaults
 * to on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI
{
    [RequireComponent(typeof(Toggle))]
    public class Vsync : MonoBehaviour
    {
        public static string StringId = "gfxVsync";

        private void Start()
        {
            var toggle = GetComponent<Toggle>();
            // The listener is attached before isOn is set, so a saved value that differs from the
            // toggle's current state is applied through OnToggle.
            toggle.onValueChanged.AddListener(OnToggle);

            // A stored 1 means enabled, and a missing key also counts as enabled.
            toggle.isOn = PlayerPrefs.GetInt(StringId, 1) == 1;
        }

        private void OnToggle(bool state)
        {
            QualitySettings.vSyncCount = state ? 1 : 0;

            PlayerPrefs.SetInt(StringId, state ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
