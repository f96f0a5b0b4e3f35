/*
 * Keeps a single instance of this UI object alive across scene loads. A later copy, such as one in
 * a reloaded scene, destroys itself in Awake.
 */
using UnityEngine;

namespace FacilityManager.UI {
    public class SceneAcrossUI : MonoBehaviour {
        private static SceneAcrossUI _singleton;
        
        private void Awake() {
            if (_singleton) {
                Destroy(gameObject);
                return;
            }

            _singleton = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
