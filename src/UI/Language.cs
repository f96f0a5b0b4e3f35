/*
 * Fills a dropdown with one option per .cfg file in the localization folder, named after the file
 * without its extension. It selects the language stored in PlayerPrefs, or English if none is
 * stored. Picking a language saves it and queues a message box whose button quits the application,
 * so the new language is used on the next launch.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using FacilityManager.Utils;

namespace FacilityManager.UI {
	[RequireComponent(typeof(Dropdown))]
	public class Language : MonoBehaviour {
		public static string StringId = "language";

		[SerializeField] private string menuSceneName;
		
		private Dropdown dropdown;
		
		private void Start() {
			dropdown = GetComponent<Dropdown>();

			var filesOfDirectory = Directory.GetFiles(Localization.LocalizationFolder);
			var currentLanguage  = PlayerPrefs.GetString(StringId, "English");
			
			foreach (var file in filesOfDirectory) {
				// Files with other extensions are skipped; for example, French.cfg adds the option
				// French.
				if (Path.GetExtension(file) != ".cfg") continue;
				
				var fileName = Path.GetFileNameWithoutExtension(file);
				dropdown.options.Add(new Dropdown.OptionData(fileName));
			}

			var i = 0;
			// Options set up in the editor come before the file entries and are searched too. If
			// no option matches, the dropdown keeps its current value.
			foreach (var item in dropdown.options) {
				if (item.text == currentLanguage) {
					dropdown.value = i;
					break;
				}
				i++;
			}
			
			dropdown.RefreshShownValue();
			// The listener is attached after the saved language is selected, so that initial
			// selection does not bring up the restart prompt.
			dropdown.onValueChanged.AddListener(OnDropdownSelect);
		}

		private void OnDropdownSelect(int itemNum) {
			var language = dropdown.options[itemNum].text;
			
			PlayerPrefs.SetString(StringId, language);
			PlayerPrefs.Save();
			
			// The quit happens only when the player clicks the popup's button, through
			// OnPopupClose.
			MessageBox.Show(new MessageBox.Message(OnPopupClose, "Restart Required", "The game will be closed to apply language settings. After that you can open it again."));
		}

		private void OnPopupClose() {
			// Exit game
			Application.Quit();
		}
	}
}
