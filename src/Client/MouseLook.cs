/*
 * Turns mouse movement into first-person look. Vertical input pitches this transform, clamped to
 * ±90 degrees, and horizontal input yaws the assigned player body. Nothing moves while the game is
 * paused or before SetPlayer supplies a body. PlaceIn and SetLocalRotation reparent and orient the
 * rig, for example into a ragdoll's camera place.
 */
using UnityEngine;

namespace FacilityManager.Client
{
    public class MouseLook : MonoBehaviour
    {
        [SerializeField] private Transform boxcastOrigin;

        public Transform BoxcastOrigin => boxcastOrigin;

        public float MouseSensetivity = 3.55f;

        private Transform _playerBody;
        private Camera _camera;

        public Camera Camera => _camera;
        private float xRotation;

        private void Start()
        {
            _camera = GetComponentInChildren<Camera>();
        }

        private void Update()
        {
            if (ClientManager.Ui.IsGamePaused) return;

            if (_playerBody == null) return;

            float mouseX = Input.GetAxis("Mouse X") * MouseSensetivity;
            float mouseY = Input.GetAxis("Mouse Y") * MouseSensetivity;

            // Moving the mouse up gives positive Y, which lowers xRotation and tilts the view up;
            // at sensitivity 3.55, an input of 1 turns 3.55 degrees.
            xRotation -= mouseY;
            xRotation = Mathf.Clamp(xRotation, -90f, 90f);

            transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
            _playerBody.Rotate(Vector3.up * mouseX);
        }

        public void PlaceIn(Vector3 offset, Transform container)
        {
            transform.SetParent(container);
            transform.localPosition = offset;
        }

        public void SetLocalRotation(Quaternion rotation)
        {
            transform.localRotation = rotation;
        }

        public void SetPlayer(Transform playerTransform)
        {
            _playerBody = playerTransform;
            // Assigning a body also has the UI set up the cursor.
            ClientManager.Ui.SetupCursorVisibility();
        }
    }

}
