// Stand-in for Unity's GameObject: components, activation, tags and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool prefabFlag;
        internal bool dontDestroyOnLoad;
        readonly Transform transformComponent;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transformComponent = new Transform();
            transformComponent.gameObject = this;
            components.Add(transformComponent);
            Engine.gameObjects.Add(this);
            Engine.Register(transformComponent);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => transformComponent;
        public GameObject gameObject => this;
        /// <summary>
        /// Any integer is stored as the layer in this stub, while Unity accepts only layers 0 to 31
        /// and reports an error for any other value.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return tagName; }
            // In this stub any string becomes the tag, and only null or empty is turned into
            // Untagged, while Unity's setter throws for a tag that is not defined in the project.
            set { tagName = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// In this stub a tag that is not defined just gives false, while Unity also logs an error
        /// for it.
        /// </summary>
        public bool CompareTag(string tag) => tagName == tag;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformComponent; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return !isDestroyed;
            }
        }

        // True for an asset hierarchy marked with MarkAsPrefab (checked up the parent chain).
        internal bool IsPrefab
        {
            get
            {
                for (Transform t = transformComponent; t != null; t = t.parentTransform)
                {
                    if (t.gameObject.prefabFlag)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // Stand-in's own: turns this hierarchy into an asset (no messages, not found, not simulated, survives scene loads).
        public void MarkAsPrefab()
        {
            prefabFlag = true;
            dontDestroyOnLoad = true;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag || isDestroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            List<GameObject> before = wasActive ? CollectActive() : null;
            activeSelfFlag = value;
            if (wasActive && !value)
            {
                Engine.DeactivateAll(before);
            }
            else if (!wasActive && activeInHierarchy)
            {
                Engine.ActivateAll(CollectActive());
            }
        }

        // The objects of this hierarchy that are active in hierarchy, parents first.
        internal List<GameObject> CollectActive()
        {
            var list = new List<GameObject>();
            if (activeInHierarchy)
            {
                CollectActive(this, list);
            }
            return list;
        }

        static void CollectActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelfFlag || go.isDestroyed)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transformComponent.children)
            {
                CollectActive(child.gameObject, list);
            }
        }

        internal void CollectAll(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in transformComponent.children)
            {
                child.gameObject.CollectAll(list);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// This stub never checks DisallowMultipleComponent, so a second component of such a type
        /// is added, while Unity refuses to add it.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return transformComponent;
            }
            foreach (RequireComponent attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { attribute.m_Type0, attribute.m_Type1, attribute.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && required != typeof(Collider) && required != typeof(Component)
                        && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = AddComponentRaw(componentType);
            if (component is MonoBehaviour mb)
            {
                mb.Activate();
            }
            return component;
        }

        // Creates and registers a component without messages or required components.
        internal Component AddComponentRaw(Type componentType)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent: " + componentType + " is not a concrete Component type.");
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            SerializedFields.InitNulls(component, 0);
            component.gameObject = this;
            components.Add(component);
            Engine.Register(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var objects = new List<GameObject>();
            if (includeInactive)
            {
                CollectAll(objects);
            }
            else
            {
                objects = CollectActive();
            }
            var list = new List<T>();
            foreach (GameObject go in objects)
            {
                list.AddRange(go.GetComponents<T>());
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }
    }
}
