/*
 * Fills a Dropdown with the screen's supported resolutions and selects the one that matches the
 * current resolution's width and height. It then applies whatever the user picks, keeping the
 * current fullscreen mode. Option index i maps straight to Screen.resolutions[i].
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace FacilityManager.UI
{
    [RequireComponent(typeof(Dropdown))]
    public class ResolutionChanger : MonoBehaviour
    {
        private void Start()
        {
            var dropdown = GetComponent<Dropdown>();

            foreach (var resolution in Screen.resolutions)
            {
                // Options are appended, so dropdown indexes match Screen.resolutions only when the
                // dropdown starts with no options.
                dropdown.options.Add(new Dropdown.OptionData(resolution.ToString()));
            }

            dropdown.value = IndexOfResolution(Screen.currentResolution);
            dropdown.RefreshShownValue();
            // The listener is added after the value is set, so the initial selection does not call
            // SetResolution.
            dropdown.onValueChanged.AddListener(OnDropdownSelect);
        }

        private void OnDropdownSelect(int item)
        {
            var resolution = Screen.resolutions[item];
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreenMode);
        }

        private int IndexOfResolution(Resolution givenResolution)
        {
            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
                var checkingResolution = Screen.resolutions[i];

                // Refresh rate is ignored, and the first entry with a matching size wins.
                if (givenResolution.width == checkingResolution.width
                    && givenResolution.height == checkingResolution.height)
                {
                    return i;
                }
            }

            // Returned when no supported resolution has that size.
            return -1;
        }
    }
}
