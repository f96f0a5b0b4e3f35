// Stand-in for Unity's MonoBehaviour: lifecycle messages found by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;
        internal bool startQueued;
        Messages messageTable;

        internal Messages messages => messageTable ?? (messageTable = Messages.For(GetType()));

        // Runs Awake (once) and OnEnable when the component is live, active in hierarchy and awakening is not deferred.
        internal void Activate()
        {
            if (isDestroyed || Engine.suspendAwake > 0 || !owner.activeInHierarchy || owner.IsPrefab)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Send(messages.Awake);
                if (isDestroyed || !owner.activeInHierarchy)
                {
                    return;
                }
            }
            if (enabledFlag && !enableCalled)
            {
                enableCalled = true;
                if (!started && !startQueued)
                {
                    startQueued = true;
                    Engine.startQueue.Add(this);
                }
                Send(messages.OnEnable);
            }
        }

        internal void Deactivate()
        {
            if (!enableCalled)
            {
                return;
            }
            enableCalled = false;
            // Turning off only the component also reaches here through OnEnabledChanged, so this
            // stub stops that component's coroutines then. Unity keeps the coroutines of a
            // disabled component running and stops them only when the game object is deactivated
            // or the component is destroyed.
            StopAllCoroutines();
            CancelInvoke();
            Send(messages.OnDisable);
        }

        internal override void OnEnabledChanged()
        {
            if (enabledFlag)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        internal void Send(MethodInfo method, object argument = null)
        {
            if (method == null || isDestroyed && method.Name != "OnDestroy")
            {
                return;
            }
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (isDestroyed || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Coroutines.active)
            {
                if (c.owner == this && c.routine == routine)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutines.active)
            {
                if (ReferenceEquals(c.owner, this))
                {
                    c.Stop();
                }
            }
        }

        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => AddInvoke(methodName, time, repeatRate);

        void AddInvoke(string methodName, float time, float repeatRate)
        {
            MethodInfo method = Messages.Find(GetType(), methodName, null);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.invokes.Add(new Invocation { owner = this, method = method, due = Time.timeAsDouble + Math.Max(0f, time), repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            foreach (Invocation i in Engine.invokes)
            {
                if (ReferenceEquals(i.owner, this))
                {
                    i.cancelled = true;
                }
            }
        }

        public void CancelInvoke(string methodName)
        {
            foreach (Invocation i in Engine.invokes)
            {
                if (ReferenceEquals(i.owner, this) && i.method.Name == methodName)
                {
                    i.cancelled = true;
                }
            }
        }

        public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => ReferenceEquals(i.owner, this) && !i.cancelled && i.method.Name == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    internal sealed class Invocation
    {
        public MonoBehaviour owner;
        public MethodInfo method;
        public double due;
        public float repeat;
        public bool cancelled;
    }

    // The lifecycle methods of one MonoBehaviour type, looked up once.
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;
        public MethodInfo OnTriggerEnter, OnTriggerExit, OnCollisionEnter;

        public static Messages For(Type type)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(type, out Messages m))
                {
                    m = new Messages
                    {
                        Awake = Find(type, "Awake", null),
                        OnEnable = Find(type, "OnEnable", null),
                        Start = Find(type, "Start", null),
                        FixedUpdate = Find(type, "FixedUpdate", null),
                        Update = Find(type, "Update", null),
                        LateUpdate = Find(type, "LateUpdate", null),
                        OnDisable = Find(type, "OnDisable", null),
                        OnDestroy = Find(type, "OnDestroy", null),
                        OnTriggerEnter = Find(type, "OnTriggerEnter", typeof(Collider)),
                        OnTriggerExit = Find(type, "OnTriggerExit", typeof(Collider)),
                        OnCollisionEnter = Find(type, "OnCollisionEnter", typeof(Collision)),
                    };
                    cache[type] = m;
                }
                return m;
            }
        }

        // An instance method by name on the type or its bases (any visibility), taking nothing or one argument of argType.
        internal static MethodInfo Find(Type type, string name, Type argType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }
}
