/*
 * At Start, applies the saved vSync count (default 1) and frame cap, stored as text and parsed;
 * the default "-1" leaves Unity's platform default rate.
 */
using UnityEngine;
using FacilityManager.UI;

namespace FacilityManager.Utils {
	public class SettingsLoader : MonoBehaviour {
		private void Start() {
			QualitySettings.vSyncCount = PlayerPrefs.GetInt(Vsync.StringId, 1);
			Application.targetFrameRate = int.Parse(PlayerPrefs.GetString(FramerateLimiter.StringId, "-1"));
		}
	}
}
