// The example program doing the engine's part (building what the scenes would hold): the facility's doors, buttons,
// card readers, checkpoint, elevator, alpha warhead panel and evac shelter, in a row at z 50 (away from the spawns).
using FacilityManager.Behaviours;
using FacilityManager.Client;
using Mirror;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FacilityManager.Example
{
    public static partial class Scenes
    {
        private static AnimatedButtonData _buttonData;
        private static DoorData _doorData;

        static partial void BuildFacility()
        {
            _buttonData = ScriptableObject.CreateInstance<AnimatedButtonData>().Set("animationCurve", Linear())
                .Set("defaultMaterial", Colored("ButtonDefault", Color.white)).Set("successfullMaterial", Colored("ButtonSuccess", Color.green))
                .Set("accessDeniedMaterial", Colored("ButtonDenied", Color.red)).Set("successfullSound", Clip("access_granted"))
                .Set("accessDeniedSound", Clip("access_denied")).Set("swipingSound", Clip("card_swipe"));
            _doorData = ScriptableObject.CreateInstance<DoorData>().Set("movingCooldown", 1f).Set("openSound", Clip("door_open"))
                .Set("closeSound", Clip("door_close")).Set("openTrigger", "Open").Set("closeTrigger", "Close");

            // Plain door and its button; a second door opens when the server starts.
            var door = MakeDoor("Door", new Vector3(52, 0, 50));
            MakeButton<AnimatedButton>("DoorButton", null, new Vector3(50, 1.6f, 50), door.Interact);
            MakeDoor("OpenOnStartDoor", new Vector3(56, 0, 50)).Set("openOnStart", true);

            // Checkpoint: its door closes again after the wait time.
            var checkpoint = Obj("Checkpoint", null, typeof(NetworkIdentity));
            var checkpointDoor = MakeDoor("CheckpointDoor", new Vector3(62, 0, 50));
            var controller = Add<CheckpointController>(checkpoint).Set("checkpointSound", Clip("checkpoint"))
                .Set("checkpointDoor", checkpointDoor).Set("waitTime", 3f);
            MakeButton<AnimatedButton>("CheckpointButton", null, new Vector3(60, 1.6f, 50), controller.Open);

            // Card readers: maintenance (SCPs may use it) and warhead access, each opening a door.
            var maintenanceDoor = MakeDoor("MaintenanceDoor", new Vector3(72, 0, 50));
            MakeButton<Cardreader>("MaintenanceReader", null, new Vector3(70, 1.6f, 50), maintenanceDoor.Interact)
                .Set("_cardreaderAccessRules", ReaderAccess("_maintenceAccess")).Set("scpCanInteract", true);
            var warheadDoor = MakeDoor("WarheadDoor", new Vector3(76, 0, 50));
            MakeButton<Cardreader>("WarheadReader", null, new Vector3(74, 1.6f, 50), warheadDoor.Interact)
                .Set("_cardreaderAccessRules", ReaderAccess("_warheadAccess"));

            BuildElevator(new Vector3(80, 0, 50), new Vector3(80, 0, 70));
            BuildWarheadPanel(new Vector3(90, 0, 50));
            BuildEvacShelter(new Vector3(100, 0, 50));
        }

        private static Material Colored(string name, Color color)
        {
            var material = Mat(name);
            material.color = color;
            return material;
        }

        private static CardreaderAccess ReaderAccess(string flag) => ScriptableObject.CreateInstance<CardreaderAccess>().Set(flag, true);

        /// <summary>A door: Animator + NetworkAnimator for its triggers, AudioSource for its sounds, a 2x3 box.</summary>
        private static Door MakeDoor(string name, Vector3 position, Transform parent = null)
        {
            var go = Obj(name, parent, typeof(Animator), typeof(NetworkIdentity));
            go.transform.position = position;
            Box(go, new Vector3(2, 3, 0.2f), center: new Vector3(0, 1.5f, 0));
            var door = Add<Door>(go).Set("doorData", _doorData);
            go.GetComponent<NetworkAnimator>().animator = go.GetComponent<Animator>();
            return door;
        }

        /// <summary>A small interactable box with a light material whose onUnlock runs the given action.</summary>
        private static T MakeButton<T>(string name, Transform parent, Vector3 position, UnityAction onUnlock) where T : AnimatedButton
        {
            var go = Obj(name, parent, typeof(MeshRenderer), typeof(NetworkIdentity));
            go.tag = Tags.Interactable;
            go.transform.position = position;
            Box(go, Vector3.one * 0.3f);
            go.GetComponent<MeshRenderer>().materials = new[] { Colored(name + "Light", Color.white) };
            var button = Add<T>(go).Set("buttonData", _buttonData);
            if (onUnlock != null)
                ((UnityEvent)button.Get("onUnlock")).AddListener(onUnlock);
            return button;
        }

        /// <summary>Two floors (down and up), each with a cabin teleporter, effects zone, call button and doors.</summary>
        private static void BuildElevator(Vector3 down, Vector3 up)
        {
            var elevator = Obj("Elevator", null, typeof(NetworkIdentity));
            var inSnapshot = new AudioMixerSnapshot { name = "InElevator" };
            var outSnapshot = new AudioMixerSnapshot { name = "OutElevator" };
            var controller = Add<ElevatorController>(elevator).Set("movingTime", 3f).Set("teleportTime", 2f);
            // The up floor is turned a quarter: its cabin and arrival point face east.
            ElevatorTeleporter Floor(string name, Vector3 position, Vector3 other, float yaw, float otherYaw)
            {
                var cabin = Obj(name + "Teleporter", elevator.transform);
                cabin.transform.position = position;
                cabin.transform.rotation = Quaternion.Euler(0, yaw, 0);
                Box(cabin, new Vector3(2, 2.5f, 2), true, new Vector3(0, 1.25f, 0)).enabled = false;
                var zone = Obj(name + "EffectsZone", cabin.transform, typeof(ElevatorEffectsZone));
                Box(zone, new Vector3(2, 2.5f, 2), true, new Vector3(0, 1.25f, 0));
                zone.GetComponent<ElevatorEffectsZone>().Set("_inElevatorSnapshot", inSnapshot).Set("_outElevatorSnapshot", outSnapshot);
                zone.SetActive(false);
                var point = Point(name + "TeleportPoint", null, other);
                point.rotation = Quaternion.Euler(0, otherYaw, 0);
                return Add<ElevatorTeleporter>(cabin).Set("_effectsZone", zone).Set("teleportPoint", point);
            }
            var buttons = new[]
            {
                MakeButton<ElevatorButton>("ElevatorDownButton", null, down + new Vector3(-2, 1.6f, 0), null),
                MakeButton<ElevatorButton>("ElevatorUpButton", null, up + new Vector3(-2, 1.6f, 0), null)
            };
            foreach (var button in buttons)
                button.Set("elevatorController", controller);
            controller.Set("downTeleporter", Floor("Down", down, up, 0, 90)).Set("upTeleporter", Floor("Up", up, down, 90, 0))
                .Set("_elevatorButtons", buttons).Set("_currentPosition", ElevatorController.Position.InDown)
                .Set("downDoors", MakeDoor("ElevatorDownDoors", down + new Vector3(0, 0, -1.2f)).Set("openOnStart", true))
                .Set("upDoors", MakeDoor("ElevatorUpDoors", up + new Vector3(0, 0, -1.2f)));
        }

        /// <summary>The alpha warhead panel: a card reader unlocks it; start and stop buttons; unlock and status texts.</summary>
        private static void BuildWarheadPanel(Vector3 position)
        {
            var panel = Obj("AlphaWarheadPanel"); // its identity is added last: the buttons start before it hides them
            panel.transform.position = position;
            var p = panel.transform;
            var warhead = Add<AlphaWarheadPanel>(panel);
            var start = MakeButton<AnimatedButton>("WarheadStartButton", p, position + new Vector3(0, 1.6f, 0), warhead.StartWarhead);
            var stop = MakeButton<AnimatedButton>("WarheadStopButton", p, position + new Vector3(2, 1.6f, 0), warhead.StopWarhead);
            var reader = MakeButton<Cardreader>("AlphaWarheadReader", p, position + new Vector3(4, 1.6f, 0), warhead.Unlock)
                .Set("_cardreaderAccessRules", ReaderAccess("_warheadAccess"));
            warhead.Set("_cardreaderArea", reader.GetComponent<Collider>()).Set("_startButton", start.gameObject)
                .Set("_stopButton", stop.gameObject).Set("_unlockText", Label("AwUnlockText", p).gameObject)
                .Set("_statusText", Label("AwStatusText", p));
            Add<NetworkIdentity>(panel);
        }

        /// <summary>The evac shelter: a panel with its reader (usable during a warhead countdown) and the gate door.</summary>
        private static void BuildEvacShelter(Vector3 position)
        {
            var panel = Obj("EvacShelterPanel", null, typeof(NetworkIdentity));
            panel.transform.position = position;
            var p = panel.transform;
            var shelter = Add<EvacShelterPanel>(panel);
            var reader = MakeButton<Cardreader>("EvacShelterReader", p, position + new Vector3(0, 1.6f, 0), shelter.Unlock)
                .Set("_cardreaderAccessRules", ReaderAccess("_maintenceAccess"));
            shelter.Set("_cardreaderArea", reader.GetComponent<Collider>()).Set("_unlockText", Label("EvacUnlockText", p).gameObject)
                .Set("_statusText", Label("EvacStatusText", p)).Set("_gateDoor", MakeDoor("EvacGate", position + new Vector3(2, 0, 0), p));
        }
    }
}
