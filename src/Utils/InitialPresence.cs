/*
 * On Start, waits for DiscordController to leave the None state, checking once a second. It then
 * shows either a status message or a welcome message in the optional text, sets the presence state
 * from startType and pushes the update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.Utils
{
    public class InitialPresence : MonoBehaviour
    {
        [Header("Start type")]
        [SerializeField]
        private Type startType;

        [Header("Texts")]
        [SerializeField]
        private Text wellcomeText;

        private void Start()
        {
            WaitForResult();
        }

        private string GetInitialText()
        {
            var text = "";
            switch (startType)
            {
                case Type.InMenu:
                    text = "In Menu";
                    break;
                case Type.InGame:
                    text = "Ready to play";
                    break;
            }
            return text;
        }

        private void WaitForResult()
        {
            var controller = DiscordController.Singleton;
            var state = controller.CurrentState;
            if (state == DiscordController.State.None)
            {
                // Re-runs this method after one second for as long as the state stays None.
                // DiscordController.Singleton must exist on every call.
                Invoke("WaitForResult", 1f);
                return;
            }

            if (wellcomeText)
            {
                // The early return happens only when a text is assigned. With no text, presence is
                // updated whatever the state.
                if(state != DiscordController.State.Connected)
                {
                    wellcomeText.text = controller.GetState();
                    return;
                }
                wellcomeText.text = "Welcome, " + controller.LastClientUser.Username;
            }

            controller.Presence.State = GetInitialText();
            controller.UpdatePresence();
        }

        public enum Type
        {
            InMenu,
            InGame
        }
    }
}
