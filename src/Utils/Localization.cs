/*
 * Loads key-to-text maps from .cfg files in StreamingAssets/Languages: the language saved in
 * PlayerPrefs, plus English as a fallback when another language is chosen. The first instance to
 * run Awake becomes the static singleton used by GetText and IsDefaultLang, so both need that
 * Awake to have run. If English.cfg is absent, the application quits instead of loading.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using FacilityManager.UI;

namespace FacilityManager.Utils {
    public class Localization : MonoBehaviour {
        private static Localization _singleton;
        public static bool IsDefaultLang => _singleton._language == "English";
        public static readonly string LocalizationFolder = Application.streamingAssetsPath + "/Languages";

		private Dictionary<string, string> _selectedLanguageMap;
		private Dictionary<string, string> _defaultLanguageMap;
		private string _language;

		private void Awake() {
			// Later instances load nothing, and their OnDestroy leaves the singleton unchanged.
			if(_singleton) {
				return;
			}
			_singleton = this;

			_language = PlayerPrefs.GetString(Language.StringId, "English");
			if(!IsLangExists("English")) {
				Debug.LogError("[Localization] CRITICAL ERR: Can't found default English language");
				Application.Quit();
				return;
			} else if(!IsLangExists(_language)) {
				ResetLanguage();
			}
			var configString = File.ReadAllText($"{LocalizationFolder}/{_language}.cfg");
			Deserializer deserializer = new Deserializer();
			_selectedLanguageMap = deserializer.Parse(configString);

			// The fallback map is loaded only for non-English languages, so it stays null while
			// English is selected.
			if(!IsDefaultLang) {
				var defConfigString = File.ReadAllText($"{LocalizationFolder}/English.cfg");
				_defaultLanguageMap = deserializer.Parse(defConfigString);
			}
		}

		private void OnDestroy() {
			if(_singleton == this) {
				_singleton = null;
			}
		}

        /// <summary>
        /// Looks in the chosen language first, then in English, and otherwise returns the key
        /// itself: a missing "warning" comes back as "warning".
        /// </summary>
        public static string GetText(string localizationKey) {
            if(_singleton._selectedLanguageMap.ContainsKey(localizationKey)) {
                return _singleton._selectedLanguageMap[localizationKey];
            } else if(_singleton._defaultLanguageMap != null && _singleton._defaultLanguageMap.ContainsKey(localizationKey)) {
				return _singleton._defaultLanguageMap[localizationKey];
			} else {
                return localizationKey;
            }
        }

		/// <summary>
		/// Compares file names without extensions, so "English" matches English.cfg.
		/// </summary>
		private bool IsLangExists(string lang) {
			var files = Directory.GetFiles(LocalizationFolder);
			foreach(var file in files) {
				if(Path.GetFileNameWithoutExtension(file) == lang) {
					return true;
				}
			}
			return false;
		}

		private void ResetLanguage() {
			_language = "English";
			PlayerPrefs.SetString(Language.StringId, _singleton._language);
			PlayerPrefs.Save();
		}
	}
}
