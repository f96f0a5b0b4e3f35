// Stand-in for Unity's Object: identity, destroyed-equals-null, Destroy, Instantiate, FindObjectsOfType; and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;
        readonly int instanceId = Interlocked.Increment(ref lastInstanceId);
        string objectName = "";
        internal bool isDestroyed;

        public string name
        {
            // This getter does not check isDestroyed, so the stored name is still returned after
            // Destroy, while Unity throws when the name of a destroyed object is read.
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => objectName;

        internal virtual void SetName(string value)
        {
            objectName = value ?? "";
        }

        public int GetInstanceID() => instanceId;

        public override string ToString() => isDestroyed ? "null" : name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && isDestroyed;
        public override int GetHashCode() => instanceId;

        static bool IsNull(Object o) => o is null || o.isDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (t > 0f)
            {
                Engine.destroyLater.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
            }
            else if (!Engine.destroyQueue.Contains(obj))
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj, true);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // For a child object this marks its root, so the whole hierarchy is kept. Unity
                // acts only on root objects and logs a warning for any other object.
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (!worldPositionStays || original is ScriptableObject)
            {
                return Instantiate(original, parent);
            }
            Transform source = original is GameObject g ? g.transform : ((Component)(Object)original).transform;
            return (T)Cloner.Instantiate(original, parent, true, source.position, source.rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (Object o in FindAll(typeof(T)))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            List<Object> all = FindAll(typeof(T));
            return all.Count > 0 ? (T)all[0] : null;
        }

        static List<Object> FindAll(Type type)
        {
            var result = new List<Object>();
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in Engine.gameObjects)
                {
                    if (!go.isDestroyed && go.activeInHierarchy && !go.IsPrefab)
                    {
                        result.Add(go);
                    }
                }
                return result;
            }
            foreach (Component c in Engine.components)
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy && !c.gameObject.IsPrefab)
                {
                    result.Add(c);
                }
            }
            return result;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedFields.InitNulls(so, 0);
            return so;
        }
    }
}
