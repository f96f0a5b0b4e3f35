// The example program doing the engine's part (building what the scenes would hold): scene registry and small builders.
using System;
using System.Collections.Generic;
using FacilityManager.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FacilityManager.Example
{
    /// <summary>The game's two scenes, built in code the way the editor's scene files would hold them.</summary>
    public static partial class Scenes
    {
        /// <summary>
        /// These scene names are used by Register, by FmNetManager's online and offline scenes and
        /// by the Language setting.
        /// </summary>
        public const string Menu = "Menu", Game = "Game";
        /// <summary>
        /// Layer indices: 0 is Unity's built-in default layer, and the other three get names in
        /// Register.
        /// </summary>
        private const int DefaultLayer = 0, PlayerLayer = 8, GroundLayer = 9, BodyLayer = 10;

        /// <summary>
        /// Layer names are set before the scene builders are registered.
        /// </summary>
        public static void Register()
        {
            LayerMask.SetLayerName(PlayerLayer, "Player");
            LayerMask.SetLayerName(GroundLayer, "Ground");
            LayerMask.SetLayerName(BodyLayer, "PlayerBody");
            Engine.RegisterScene(Menu, BuildMenu);
            Engine.RegisterScene(Game, BuildGame);
        }

        /// <summary>
        /// A straight ramp from (0,0) to (1,1), which Fade gives each alpha animator as its
        /// interpolation curve.
        /// </summary>
        private static AnimationCurve Linear() => AnimationCurve.Linear(0, 0, 1, 1);

        /// <summary>
        /// Components are attached at construction. SetParent with false keeps the new object's
        /// default local position, rotation and scale under its parent. A null parent leaves it at
        /// the scene root.
        /// </summary>
        private static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        private static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

        /// <summary>
        /// Every call makes a fresh child object holding just this one component besides its
        /// Transform.
        /// </summary>
        private static T Ui<T>(string name, Transform parent) where T : Component => Obj(name, parent).AddComponent<T>();

        private static Text Label(string name, Transform parent) => Ui<Text>(name, parent);

        /// <summary>
        /// Position is set after parenting, so it is relative to the parent.
        /// </summary>
        private static Transform Point(string name, Transform parent, Vector3 localPosition)
        {
            var point = Obj(name, parent).transform;
            point.localPosition = localPosition;
            return point;
        }

        /// <summary>
        /// Center defaults to the zero vector. The collider is solid unless isTrigger is true, as
        /// it is for the escape zone.
        /// </summary>
        private static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger = false, Vector3 center = default)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.center = center;
            box.isTrigger = isTrigger;
            return box;
        }

        private static Button Btn(string name, Transform parent, UnityAction onClick)
        {
            var button = Ui<Button>(name, parent);
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>A button named after the public method of target it calls.</summary>
        private static Button Btn(Transform parent, object target, string method) =>
            Btn(method, parent, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method));

        /// <summary>
        /// AddOptions appends to whatever the dropdown already lists, and the same dropdown is
        /// returned for chaining.
        /// </summary>
        private static Dropdown Options(Dropdown dropdown, params string[] options)
        {
            dropdown.AddOptions(new List<string>(options));
            return dropdown;
        }

        /// <summary>
        /// Every faded panel gets a quarter-second linear fade. Alpha defaults to 0, so panels
        /// start hidden.
        /// </summary>
        private static UIAlphaAnimator Fade(UIAlphaAnimator animator, float alpha = 0)
        {
            animator.AnimationDuration = 0.25f;
            animator.Set("interpolationCurve", Linear());
            animator.GetComponent<CanvasGroup>().alpha = alpha;
            return animator;
        }

        private static UIAlphaAnimator Fader(string name, Transform parent) => Fade(Ui<UIAlphaAnimator>(name, parent));

        /// <summary>
        /// Reuses an existing CanvasGroup or adds one, then hides it with alpha 0.
        /// </summary>
        private static CanvasGroup Hidden(Component component)
        {
            var group = component.GetComponent<CanvasGroup>();
            if (group == null)
                group = component.gameObject.AddComponent<CanvasGroup>();
            group.alpha = 0;
            return group;
        }

        /// <summary>
        /// 4410 samples at 44100 Hz on one channel make a 0.1 second clip. The false argument means
        /// it is not streamed.
        /// </summary>
        private static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

        /// <summary>An audio source with a placeholder clip of its own name, for sounds the code plays with Play().</summary>
        private static AudioSource Sound(string name, Transform parent)
        {
            var source = Ui<AudioSource>(name, parent);
            source.clip = Clip(name);
            return source;
        }

        private static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

        /// <summary>
        /// Returns the same object after MarkAsPrefab, so it can be passed inline to Set.
        /// </summary>
        private static GameObject Prefab(GameObject go)
        {
            go.MarkAsPrefab();
            return go;
        }
    }
}
