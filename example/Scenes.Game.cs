// The example program doing the engine's part (building what the scenes would hold): the game (online) scene.
using System;
using System.Linq;
using FacilityManager.Behaviours;
using FacilityManager.Client;
using FacilityManager.Server;
using FacilityManager.UI;
using FacilityManager.Utils;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;

namespace FacilityManager.Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the game scene in dependency order. The rooms come first because the managers'
        /// RoomRegistry and the map's end rooms use them. BuildManagers returns the AdminPanel that
        /// BuildClient wires into the admin UI. The facility and the player area are built last.
        /// </summary>
        private static void BuildGame()
        {
            // Three rooms in a row along x: Entrance at 0, Lab at 20 and Storage at -20.
            var rooms = new[] { MakeRoom("Entrance", Vector3.zero), MakeRoom("Lab", new Vector3(20, 0, 0)),
                MakeRoom("Storage", new Vector3(-20, 0, 0)) };
            var admin = BuildManagers(rooms);
            Add<Localization>(Obj("Localization"));
            BuildServer();
            // Lab and Storage are handed to the map as end rooms; Entrance stays where it is.
            BuildMap(rooms[1].transform, rooms[2].transform);
            Obj("StartRoundTimer", null, typeof(StartRoundTimer), typeof(NetworkIdentity));
            var floor = Obj("Floor");
            // Only this layer is in the living players' ground-check mask, so the floor is what
            // they stand on.
            floor.layer = GroundLayer;
            floor.transform.position = new Vector3(0, -0.5f, 0);
            // A box 1 m thick centered at y -0.5 puts the walking surface at y 0, across 200 by
            // 200 m.
            Box(floor, new Vector3(200, 1, 200));
            BuildClient(admin);
            BuildFacility();
            BuildPlayerArea();
        }

        // The facility's doors, buttons, readers, elevator and panels; the players' own zones and pickups.
        static partial void BuildFacility();
        static partial void BuildPlayerArea();

        /// <summary>The "Game" object: the managers Game.Awake collects.</summary>
        private static AdminPanel BuildManagers(Room[] rooms)
        {
            // One object carries Game, its identity, the screenshot helper and every manager added
            // below, all as sibling components.
            var game = Obj("Game", null, typeof(global::Game), typeof(NetworkIdentity), typeof(Screenshotter));
            var g = game.transform;
            var admin = Add<AdminPanel>(game);
            Add<GameSession>(game).Set("_adminPanel", admin);

            // Two ceiling lamps at height 3, handed to PowerManager as its lamp list.
            var lamps = new[] { MakeLamp(new Vector3(0, 3, 0)), MakeLamp(new Vector3(10, 3, 0)) };
            var ezLamp = Mat("EzLamp");
            ezLamp.SetColor("_EmissionColor", Color.white); // the onColor, as PowerManager.OnDestroy leaves it
            // Power switching takes 1 s and uses the same linear 1 s animation between black and
            // white as the lamps.
            var power = Add<PowerManager>(game).Set("_animationDuration", 1f).Set("_animationCurve", Linear())
                .Set("offColor", Color.black).Set("onColor", Color.white).Set("_ezLampMaterial", ezLamp)
                .Set("_lamps", lamps).Set("_switchingTime", 1f);

            // The warhead's blast kills every class at its full health (SCP-173 has the most, 2000).
            var zone = Obj("ExplosionZone", null, typeof(NetworkIdentity));
            Add<ExplosionZone>(zone).Set("damageCount", 2000);
            // The zone is a 500x200x500 trigger box; the scene object becomes a prefab that
            // WarheadManager instantiates.
            Box(zone, new Vector3(500, 200, 500), true);
            var panel = Obj("WarheadPanel", g).transform;
            Add<WarheadManager>(game).Set("readyText", Label("WarheadReady", panel))
                .Set("secondsLeftText", Label("WarheadSecondsLeft", panel))
                .Set("circleProgress", Ui<Image>("WarheadProgress", panel))
                .Set("detonationCanceled", Clip("detonation_canceled")).Set("main90Sec", Clip("warhead_90"))
                .Set("resume30Sec", Clip("warhead_30")).Set("powerController", power)
                .Set("_explosionZone", Prefab(zone)).Set("audioSource", Ui<AudioSource>("WarheadAudio", g));

            // One clip per AnnouncmentType, in enum order and named after the value, so clip i
            // belongs to the enum's value i.
            Add<AnnouncmentManager>(game).Set("_audioSource", Ui<AudioSource>("AnnouncerAudio", g))
                .Set("_clips", Enum.GetNames(typeof(AnnouncmentType)).Select(Clip).ToArray());
            Add<RoomRegistry>(game).Set("_rooms", rooms);
            // Keycard is the only type with several variants; the four names give variants 0 to 3.
            Add<ItemManager>(game).Set("_definitions", new[]
            {
                Definition(ItemType.Keycard, "item_keycard_0", "item_keycard_1", "item_keycard_2", "item_keycard_3"),
                Definition(ItemType.Flashlight, "item_flashlight"), Definition(ItemType.Battery, "item_battery"),
                Definition(ItemType.Scp420J, "item_scp420j"), Definition(ItemType.HealKit, "item_healkit"),
                Definition(ItemType.Grenade, "item_grenade")
            });
            return admin;
        }

        private static Lamp MakeLamp(Vector3 position)
        {
            // Each lamp starts at intensity 1 and fades in and out over 1 s on linear curves.
            var lamp = Ui<Lamp>("Lamp", null).Set("_animationDuration", 1f)
                .Set("_disablingCurve", Linear()).Set("_enablingCurve", Linear());
            lamp.GetComponent<Light>().intensity = 1;
            lamp.transform.position = position;
            return lamp;
        }

        private static Room MakeRoom(string name, Vector3 position)
        {
            // A room's _name is the same string as its object name.
            var room = Ui<Room>(name, null).Set("_name", name);
            room.transform.position = position;
            return room;
        }

        /// <summary>
        /// A variant's number is its position in nameIds, and its pickup prefab carries that
        /// number; "item_keycard_2", at position 2, gives a pickup holding ItemReference(Keycard,
        /// 2). Each variant gets its own blank 64x64 inventory icon.
        /// </summary>
        private static ItemDefinition Definition(ItemType type, params string[] nameIds) => new ItemDefinition
        {
            Type = type,
            Variants = nameIds.Select((nameId, variant) => new ItemVariant
            {
                NameId = nameId, InventoryIcon = new Texture2D(64, 64), Object = Pickup(nameId, new ItemReference(type, variant))
            }).ToArray()
        };

        /// <summary>
        /// A pickup is a tagged 0.3 m physics box whose ItemDrop remembers its reference, turned
        /// into a prefab.
        /// </summary>
        private static GameObject Pickup(string name, ItemReference reference)
        {
            var go = Obj(name, null, typeof(Rigidbody), typeof(NetworkIdentity));
            go.tag = Tags.PickableItem;
            Box(go, Vector3.one * 0.3f);
            Add<ItemDrop>(go).Set("_itemReference", reference);
            return Prefab(go);
        }

        /// <summary>"Server" (FmServer + PlayerSpawner) and "EntitySpawner" with the player and grenade prefabs.</summary>
        private static void BuildServer()
        {
            var server = Obj("Server", null, typeof(NetworkIdentity));
            var s = server.transform;
            // Three human spawn points around the origin, a spectator point 10 m up, and SCP-173's
            // spawn inside the Lab at x 20.
            Add<PlayerSpawner>(server)
                .Set("humanSpawnpoints", new[] { Point("HumanSpawn0", s, new Vector3(2, 0, 2)),
                    Point("HumanSpawn1", s, new Vector3(-2, 0, 2)), Point("HumanSpawn2", s, new Vector3(0, 0, -2)) })
                .Set("spectatorPoint", Point("SpectatorPoint", s, new Vector3(0, 10, 0)))
                .Set("scp173Spawn", Point("ScpSpawn", s, new Vector3(20, 0, 0)));
            Add<FmServer>(server).Set("closeEyesTime", 0.4f).Set("openEyesTime", 2f)
                .Set("_keycardAccessRules", new[] { Access(1), Access(2), Access(3), Access(5) });

            // The Scientist spawns with keycard variant 1.
            var keycard = new ItemReference(ItemType.Keycard, 1);
            // Seven player prefabs in this order: waiting player, spectator, the three human
            // classes, then the two SCPs.
            Add<EntitySpawner>(Obj("EntitySpawner")).Set("_playerPrefabs", new[]
            {
                Prefab(Obj("WaitingPlayer", null, typeof(WaitingPlayer), typeof(PlayerTransform), typeof(NetworkIdentity))),
                Prefab(Obj("Spectator", null, typeof(Spectator), typeof(SpectatorMovement), typeof(PlayerTransform),
                    typeof(NetworkIdentity))),
                Human(PlayerClass.DClass),
                Human(PlayerClass.Scientist, keycard),
                Human(PlayerClass.Guard, new ItemReference(ItemType.Keycard, 2), new ItemReference(ItemType.Flashlight, 0),
                    new ItemReference(ItemType.Battery, 0)),
                Scp<Scp173, SculptureMovement, SculptureRagdollBehaviour>(PlayerClass.Scp173, 2000),
                Scp<Scp939, MovementBehaviour, RagdollBehaviour>(PlayerClass.Scp939, 1500)
            }).Set("_grenadePrefab", GrenadePrefab());
        }

        /// <summary>Card access rules: the first flags of maintenance, admin zone, warhead, SCP, gun.</summary>
        private static CardreaderAccess Access(int flags)
        {
            // Flags counts from the front of the names: Access(2) sets maintenance and admin zone.
            // 0 sets none, and more than 5 reads past the array.
            var access = ScriptableObject.CreateInstance<CardreaderAccess>();
            var names = new[] { "_maintenceAccess", "_adminZoneAccess", "_warheadAccess", "_scpAccess", "_gunAccess" };
            for (int i = 0; i < flags; i++)
                access.Set(names[i], true);
            return access;
        }

        private static PlayerProperties Properties(PlayerClass playerClass, int maxHealth, ItemReference[] items) =>
            ScriptableObject.CreateInstance<PlayerProperties>().Set("_playerClass", playerClass)
                .Set("_maxHealth", maxHealth).Set("_spawnItems", items);

        /// <summary>What every living player carries: body, movement, ragdoll, animators, network parts and the "Model" child.</summary>
        private static GameObject LivingPrefab<TPlayer, TMovement, TRagdoll>(PlayerClass playerClass, int maxHealth,
            ItemReference[] items) where TPlayer : LivingPlayer where TMovement : MovementBehaviour where TRagdoll : RagdollBehaviour
        {
            // The object is named after its class and tagged and layered as a player.
            // NetworkIdentity is added last, after every other component.
            var go = Obj(playerClass.ToString(), null, typeof(CharacterController), typeof(Animator), typeof(AudioSource));
            go.tag = Tags.Player;
            go.layer = PlayerLayer;
            var controller = go.GetComponent<CharacterController>();
            // A 1.8 m tall, 0.3 m radius capsule whose center sits at 0.9 m, so its bottom touches
            // the object's origin.
            controller.height = 1.8f;
            controller.radius = 0.3f;
            controller.center = new Vector3(0, 0.9f, 0);
            Add<NetworkAnimator>(go).animator = go.GetComponent<Animator>();
            var model = Model(go.transform);
            Add<TPlayer>(go).Set("_properties", Properties(playerClass, maxHealth, items))
                .Set("_interactionMask", (LayerMask)~(1 << PlayerLayer)).Set("_interactionDistance", 2.5f);
            // The ground check sees only GroundLayer, the layer BuildGame puts the floor on.
            Add<TMovement>(go).Set("_groundCheckMask", (LayerMask)(1 << GroundLayer))
                .Set("_landingSound", Clip("landing")).Set("_stepSource", go.GetComponent<AudioSource>());
            // GetComponentInChildren returns the first Renderer found under the model: Model
            // itself has none, and Body is created before Keycard.
            Add<TRagdoll>(go).Set("_renderer", model.GetComponentInChildren<Renderer>());
            Add<PlayerTransform>(go);
            Add<NetworkIdentity>(go);
            return go;
        }

        /// <summary>
        /// Every human class gets 100 max health, the given spawn items, an inventory, a 5 m
        /// sculpture-stopping look and the SCP-420-J buff.
        /// </summary>
        private static GameObject Human(PlayerClass playerClass, params ItemReference[] items)
        {
            var go = LivingPrefab<HumanPlayer, HumanMovement, RagdollBehaviour>(playerClass, 100, items);
            Add<InventoryBehaviour>(go);
            Add<SculptureStopper>(go).Set("_lookDistance", 5f);
            Add<SCP420JBuff>(go);
            return Prefab(go);
        }

        private static GameObject Scp<TPlayer, TMovement, TRagdoll>(PlayerClass playerClass, int maxHealth)
            where TPlayer : LivingPlayer where TMovement : MovementBehaviour where TRagdoll : RagdollBehaviour
        {
            // SCPs spawn with an empty item array rather than null.
            var go = LivingPrefab<TPlayer, TMovement, TRagdoll>(playerClass, maxHealth, new ItemReference[0]);
            // Walls (default layer) in between block an attack as they block a look.
            go.GetComponent<TPlayer>().Set("_attackMask", (LayerMask)(1 << PlayerLayer | 1 << DefaultLayer)).Set("_attackDistance", 2.5f);
            // The type tests add the extra sounds only where they apply: SCP-173 gets the
            // neck-snap audio, and only a sculpture ragdoll gets moving audio. SCP-939, with the
            // plain types, gets neither.
            if (go.GetComponent<TPlayer>() is Scp173 scp173)
                scp173.Set("_neckSnapAudio", Sound("NeckSnapAudio", go.transform));
            if (go.GetComponent<TRagdoll>() is SculptureRagdollBehaviour sculpture)
                sculpture.Set("_movingAudio", Sound("MovingAudio", go.transform));
            return Prefab(go);
        }

        /// <summary>The player's "Model" child: PlayerRagdoll with camera place, held items and step sounds.</summary>
        private static Transform Model(Transform parent)
        {
            var model = Obj("Model", parent, typeof(Animator), typeof(AudioSource));
            var m = model.transform;
            var body = Obj("Body", m, typeof(MeshRenderer));
            var keycard = Obj("Keycard", m, typeof(MeshRenderer));
            var flashlight = Ui<Light>("Flashlight", m);
            flashlight.enabled = false;
            // The camera place and the head both sit at 1.6 m. The four keycard materials follow
            // the four keycard variants, and the head and body are the objects that can be hidden.
            Add<PlayerRagdoll>(model).Set("_cameraPlace", Point("CameraPlace", m, new Vector3(0, 1.6f, 0)))
                .Set("keycardRenderer", keycard.GetComponent<MeshRenderer>())
                .Set("_keycardMaterials", Enumerable.Range(0, 4).Select(i => Mat("Keycard" + i)).ToArray())
                .Set("flashlightLight", flashlight)
                .Set("allItems", new[] { keycard.transform, flashlight.transform })
                .Set("_hidableObjects", new[] { Point("Head", m, new Vector3(0, 1.6f, 0)), body.transform })
                .Set("_playerBodyLayer", BodyLayer).Set("_stepsAudioSource", model.GetComponent<AudioSource>())
                .Set("humanSteps", new[] { Clip("step") });
            return m;
        }

        private static GameObject GrenadePrefab()
        {
            // The grenade carries its own impact sound on its AudioSource.
            var go = Obj("Grenade", null, typeof(Rigidbody), typeof(AudioSource), typeof(NetworkIdentity));
            go.tag = Tags.ThrownGrenade;
            go.GetComponent<AudioSource>().clip = Clip("grenade_impact");
            Box(go, Vector3.one * 0.2f);
            var effects = Obj("ExplosionEffect", go.transform, typeof(Light), typeof(VisualEffect));
            // A layer mask of -1 sets every bit, so the explosion checks all layers. The radii
            // shrink from full explosion at 5 m to damage at 4 m to ignition at 3 m, with damage
            // capped at 100 along a linear curve.
            Add<GrenadeEntity>(go).Set("_farThrowDirection", new Vector3(0, 3, 10)).Set("_nearThrowDirection", new Vector3(0, 2, 3))
                .Set("_explosionEffects", Add<ExplosionEffect>(effects).Set("_lightInterpolation", Linear())
                    .Set("_explosionVfx", effects.GetComponent<VisualEffect>()))
                .Set("_explosionLayermask", (LayerMask)(-1)).Set("_explosionForce", 10f).Set("_explosionTime", 3f)
                .Set("_explosionDamageCurve", Linear()).Set("_maxDamage", 100)
                .Set("_fullExplosionRadius", 5f).Set("_damageExplosionRadius", 4f).Set("_grenadeIgnitionRadius", 3f);
            return Prefab(go);
        }

        /// <summary>"Map": MapSetup runs the generator (end rooms onto connection points) and the item spawner once.</summary>
        private static void BuildMap(Transform lab, Transform storage)
        {
            // Two connection points at z 30 and -30 take end rooms from Lab, Storage and an empty
            // SpareRoom. Four items are placed among five spawn spots, so there are more spots
            // than items.
            var map = Obj("Map", null, typeof(MapSetup));
            var m = map.transform;
            Add<MapGenerator>(map)
                .Set("connectionPoints", new[] { Point("Connection0", m, new Vector3(0, 0, 30)), Point("Connection1", m, new Vector3(0, 0, -30)) })
                .Set("_endRooms", new[] { lab, storage, Obj("SpareRoom").transform });
            Add<ItemSpawner>(map)
                .Set("_spawnItems", new[] { new ItemReference(ItemType.Keycard, 0), new ItemReference(ItemType.Flashlight, 0),
                    new ItemReference(ItemType.Battery, 0), new ItemReference(ItemType.HealKit, 0) })
                .Set("_spawnpoints", new[] { Point("ItemSpot0", m, new Vector3(3, 0.5f, 3)), Point("ItemSpot1", m, new Vector3(-3, 0.5f, 3)),
                    Point("ItemSpot2", m, new Vector3(3, 0.5f, -3)), Point("ItemSpot3", m, new Vector3(-3, 0.5f, -3)),
                    Point("ItemSpot4", m, new Vector3(0, 0.5f, 6)) });
        }
    }
}
