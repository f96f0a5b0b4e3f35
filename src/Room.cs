/*
 * Scene object for a named room that can be moved to a given position and rotation; its name
 * defaults to the GameObject's name.
 */
using UnityEngine;

namespace FacilityManager
{
    public class Room : MonoBehaviour
    {
        [SerializeField]
        private string _name;
        public string Name => _name;

        private void OnValidate()
        {
            // Fills _name only when it is empty, so a name typed in the inspector is kept.
            if (!string.IsNullOrEmpty(_name)) return;
            _name = name;
        }

        public void Place(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
        }
    }
}
