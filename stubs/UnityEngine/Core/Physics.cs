// Stand-in for Unity's physics: box-shaped colliders, raycasts, overlap queries, triggers and simple rigidbodies.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2,
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Bounds bounds => WorldBounds();

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentTransform)
                {
                    foreach (Component c in t.gameObject.components)
                    {
                        if (c is Rigidbody rb && !rb.isDestroyed)
                        {
                            return rb;
                        }
                    }
                }
                return null;
            }
        }

        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);

        // The axis-aligned world box around a local box given by center and half size.
        internal Bounds LocalBox(Vector3 center, Vector3 extents)
        {
            // Every shape here becomes an axis-aligned box, and a rotated box grows to enclose all
            // eight turned corners. Raycasts, overlaps and contacts can therefore hit empty space
            // around the shape, which Unity would miss because it tests the real oriented shape.
            Transform t = transform;
            Vector3 first = t.TransformPoint(center - extents);
            var b = new Bounds(first, Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -extents.x : extents.x, (i & 2) == 0 ? -extents.y : extents.y, (i & 4) == 0 ? -extents.z : extents.z);
                b.Encapsulate(t.TransformPoint(center + corner));
            }
            return b;
        }

        internal bool IsLive => !isDestroyed && enabled && owner.activeInHierarchy && !owner.IsPrefab;

        public Vector3 ClosestPoint(Vector3 position) => WorldBounds().ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds() => LocalBox(center, size * 0.5f);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// The sphere is replaced by the cube around it, so points in that cube's corners count as
        /// hits, unlike Unity, which tests the true sphere.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds WorldBounds()
        {
            var extents = new Vector3(radius, radius, radius);
            extents[Mathf.Clamp(direction, 0, 2)] = Math.Max(radius, height / 2f);
            return LocalBox(center, extents);
        }
    }

    // Moves by the given motion, stopping on colliders below (grounded) and against walls it did not touch before.
    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float h = Math.Max(height * Math.Abs(s.y), 2f * r);
            return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(2f * r, h, 2f * r));
        }

        public CollisionFlags Move(Vector3 motion)
        {
            var flags = CollisionFlags.None;
            Vector3 start = transform.position;
            if (motion.y != 0f)
            {
                float bottomBefore = WorldBounds().min.y;
                transform.position += new Vector3(0f, motion.y, 0f);
                // Upward motion is applied without any test, so the controller passes through
                // ceilings and never reports CollisionFlags.Above, unlike Unity, which stops it
                // and sets that flag.
                if (motion.y < 0f)
                {
                    transform.position -= new Vector3(0f, skinWidth, 0f);
                    float top = float.NegativeInfinity;
                    foreach (Collider c in Physics.Blockers(this))
                    {
                        float cTop = c.WorldBounds().max.y;
                        if (cTop <= bottomBefore + 0.01f)
                        {
                            top = Math.Max(top, cTop);
                        }
                    }
                    if (!float.IsNegativeInfinity(top))
                    {
                        // Like Unity, the controller comes to rest its skin width above what it stands on.
                        transform.position += new Vector3(0f, top + skinWidth - WorldBounds().min.y, 0f);
                        flags |= CollisionFlags.Below;
                    }
                    else
                    {
                        transform.position += new Vector3(0f, skinWidth, 0f);
                    }
                }
            }
            var horizontal = new Vector3(motion.x, 0f, motion.z);
            if (horizontal.sqrMagnitude > 0f)
            {
                var touching = new HashSet<Collider>(Physics.Blockers(this), ReferenceEqualityComparer.Instance);
                transform.position += horizontal;
                float bottom = WorldBounds().min.y;
                foreach (Collider c in Physics.Blockers(this))
                {
                    // Any new blocker undoes the whole horizontal step, so the controller never
                    // slides along a wall and never climbs onto a step, both of which Unity's
                    // controller does. An obstacle whose top lies within stepOffset is instead
                    // passed through at the same height.
                    if (!touching.Contains(c) && c.WorldBounds().max.y > bottom + stepOffset)
                    {
                        transform.position -= horizontal;
                        flags |= CollisionFlags.Sides;
                        break;
                    }
                }
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        internal Vector3 accumulatedForce;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool detectCollisions { get; set; } = true;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    accumulatedForce += force / mass;
                    break;
                case ForceMode.Acceleration:
                    accumulatedForce += force;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);

        // Pushes away from the explosion, falling off linearly to zero at the radius; the upwards modifier lowers the centre.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 offset = position - explosionPosition;
            float distance = offset.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            Vector3 direction = (position - (explosionPosition - new Vector3(0f, upwardsModifier, 0f))).normalized;
            if (direction == Vector3.zero)
            {
                direction = Vector3.up;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(direction * (explosionForce * falloff), mode);
        }

        /// <summary>
        /// The body jumps to the new place at once, while Unity applies MovePosition during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => this.position = position;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;

        public Transform transform
        {
            get
            {
                if (collider == null)
                {
                    return null;
                }
                Rigidbody rb = rigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public Vector3 impulse { get; internal set; }
        public GameObject gameObject => collider == null ? null : collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 1 << 2;
        static readonly HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>(PairComparer.Instance);
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>(PairComparer.Instance);

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray(origin, direction), maxDistance, layerMask, out RaycastHit _);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray(origin, direction), maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, maxDistance, layerMask, out RaycastHit _);
        }

        // Nearest hit among live, non-trigger colliders on layers in the mask; like Unity, a collider the ray starts inside is not hit.
        static bool Cast(Ray ray, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default;
            float best = float.PositiveInfinity;
            if (ray.direction == Vector3.zero)
            {
                return false;
            }
            foreach (Collider c in Engine.colliders)
            {
                // Trigger colliders are always skipped here, while Unity's raycasts hit triggers
                // unless Physics.queriesHitTriggers is turned off.
                if (!c.IsLive || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds box = c.WorldBounds();
                if (!box.Contains(ray.origin) && box.IntersectRay(ray, out float d, out Vector3 normal) && d <= maxDistance && d < best)
                {
                    best = d;
                    hit = new RaycastHit { point = ray.GetPoint(d), normal = normal, distance = d, collider = c };
                }
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var result = new List<Collider>();
            foreach (Collider c in Engine.colliders)
            {
                if (c.IsLive && (layerMask & (1 << c.gameObject.layer)) != 0 && c.WorldBounds().SqrDistance(position) <= radius * radius)
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        // Live non-trigger colliders of other bodies or objects that overlap the given collider now.
        internal static List<Collider> Blockers(Collider self)
        {
            var result = new List<Collider>();
            Bounds b = self.WorldBounds();
            Rigidbody selfBody = self.attachedRigidbody;
            foreach (Collider c in Engine.colliders)
            {
                if (c == self || !c.IsLive || c.isTrigger || c.transform.IsChildOf(self.transform))
                {
                    continue;
                }
                if (selfBody != null && c.attachedRigidbody == selfBody)
                {
                    continue;
                }
                if (c.WorldBounds().Intersects(b))
                {
                    result.Add(c);
                }
            }
            return result;
        }

        // Live colliders of this step with their world boxes and bodies, computed once per step.
        static readonly List<Collider> stepColliders = new List<Collider>();
        static readonly List<Bounds> stepBounds = new List<Bounds>();
        static readonly List<Rigidbody> stepBodies = new List<Rigidbody>();

        internal static void Simulate(float dt)
        {
            stepColliders.Clear();
            stepBounds.Clear();
            stepBodies.Clear();
            foreach (Collider c in Engine.colliders)
            {
                if (c.IsLive)
                {
                    stepColliders.Add(c);
                    stepBounds.Add(c.WorldBounds());
                    stepBodies.Add(c.attachedRigidbody);
                }
            }
            foreach (Rigidbody rb in Engine.rigidbodies.ToArray())
            {
                if (!rb.isDestroyed && !rb.isKinematic && rb.gameObject.activeInHierarchy && !rb.gameObject.IsPrefab)
                {
                    MoveBody(rb, dt);
                }
            }
            contacts.RemoveWhere(pair => !Touching(pair.Item1, pair.Item2));
            UpdateTriggers();
        }

        static bool Touching(Collider a, Collider b)
        {
            if (!a.IsLive || !b.IsLive)
            {
                return false;
            }
            Bounds ba = a.WorldBounds();
            ba.Expand(0.04f);
            return ba.Intersects(b.WorldBounds());
        }

        static void MoveBody(Rigidbody rb, float dt)
        {
            Vector3 v = rb.velocity + (rb.accumulatedForce + (rb.useGravity ? gravity : Vector3.zero)) * dt;
            rb.accumulatedForce = Vector3.zero;
            if (rb.drag > 0f)
            {
                v *= 1f / (1f + rb.drag * dt);
            }
            rb.velocity = v;
            Vector3 w = rb.angularVelocity;
            if (w.sqrMagnitude > 0f)
            {
                rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rb.transform.rotation;
                rb.angularVelocity = w * (1f / (1f + rb.angularDrag * dt));
            }
            Vector3 delta = v * dt;
            if (delta == Vector3.zero && v == Vector3.zero)
            {
                return;
            }
            var own = new List<int>();
            var others = new List<int>();
            for (int i = 0; i < stepColliders.Count; i++)
            {
                if (stepColliders[i].isTrigger)
                {
                    continue;
                }
                if (stepBodies[i] == rb)
                {
                    own.Add(i);
                }
                else
                {
                    others.Add(i);
                }
            }
            Vector3 start = rb.transform.position;
            if (own.Count == 0 || !rb.detectCollisions)
            {
                rb.transform.position = start + delta;
                UpdateStepBounds(own);
                return;
            }
            var before = new HashSet<(Collider, Collider)>(Overlaps(own, others, null), PairComparer.Instance);
            rb.transform.position = start + delta;
            List<(Collider, Collider)> hits = Overlaps(own, others, before);
            if (hits.Count == 0)
            {
                UpdateStepBounds(own);
                return;
            }
            // Back off to the furthest point along the move that touches nothing new.
            float lo = 0f;
            float hi = 1f;
            for (int i = 0; i < 12; i++)
            {
                float mid = (lo + hi) / 2f;
                rb.transform.position = start + delta * mid;
                if (Overlaps(own, others, before).Count == 0)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            rb.transform.position = start + delta * lo;
            // A hit simply stops the body where it last fitted, without bounce or friction. The
            // other body is neither pushed nor slowed, unlike in Unity's contact solver.
            rb.velocity = Vector3.zero;
            UpdateStepBounds(own);
            foreach ((Collider mine, Collider other) in hits)
            {
                // contacts keeps a pair until Simulate finds it no longer touching, so Enter is
                // sent once per contact. This stub sends no OnCollisionStay or OnCollisionExit,
                // both of which Unity sends.
                if (!contacts.Add((mine, other)))
                {
                    continue;
                }
                Rigidbody otherBody = other.attachedRigidbody;
                Vector3 relative = v - (otherBody != null ? otherBody.velocity : Vector3.zero);
                // Impulse here is the mover's momentum just before the hit, with the opposite sign
                // for each side, not an impulse computed by a contact solver as in Unity.
                var toBody = new Collision { collider = other, rigidbody = otherBody, relativeVelocity = relative, impulse = -v * rb.mass };
                var toOther = new Collision { collider = mine, rigidbody = rb, relativeVelocity = relative, impulse = v * rb.mass };
                SendCollision(rb.gameObject, toBody);
                SendCollision(other.gameObject, toOther);
                if (otherBody != null && otherBody.gameObject != other.gameObject)
                {
                    SendCollision(otherBody.gameObject, toOther);
                }
            }
        }

        static void UpdateStepBounds(List<int> indices)
        {
            foreach (int i in indices)
            {
                stepBounds[i] = stepColliders[i].WorldBounds();
            }
        }

        // Pairs (own collider at its current pose, other collider) that overlap, minus the ignored ones.
        static List<(Collider, Collider)> Overlaps(List<int> own, List<int> others, HashSet<(Collider, Collider)> ignore)
        {
            var result = new List<(Collider, Collider)>();
            foreach (int m in own)
            {
                Bounds mb = stepColliders[m].WorldBounds();
                foreach (int o in others)
                {
                    if (mb.Intersects(stepBounds[o]) && (ignore == null || !ignore.Contains((stepColliders[m], stepColliders[o]))))
                    {
                        result.Add((stepColliders[m], stepColliders[o]));
                    }
                }
            }
            return result;
        }

        static void SendCollision(GameObject target, Collision collision)
        {
            foreach (Component c in target.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    mb.Send(mb.messages.OnCollisionEnter, collision);
                }
            }
        }

        // Enter/exit messages for every overlapping pair with at least one trigger, on different objects.

        // Enter/exit messages for every overlapping pair with at least one trigger, on different objects.
        static void UpdateTriggers()
        {
            var now = new HashSet<(Collider, Collider)>(PairComparer.Instance);
            for (int t = 0; t < stepColliders.Count; t++)
            {
                Collider trigger = stepColliders[t];
                if (!trigger.isTrigger || !trigger.IsLive)
                {
                    continue;
                }
                for (int o = 0; o < stepColliders.Count; o++)
                {
                    Collider other = stepColliders[o];
                    if (o == t || other.gameObject == trigger.gameObject || other.isTrigger && o < t || !other.IsLive)
                    {
                        continue;
                    }
                    if (stepBodies[t] != null && stepBodies[o] == stepBodies[t])
                    {
                        continue;
                    }
                    // A pair fires whether or not either collider has a rigidbody, while Unity
                    // sends trigger messages only when at least one of the two has a Rigidbody.
                    if (stepBounds[t].Intersects(stepBounds[o]))
                    {
                        now.Add((trigger, other));
                    }
                }
            }
            // Only enter and exit are sent; there is no OnTriggerStay, which Unity sends every
            // physics step while a pair overlaps.
            foreach ((Collider a, Collider b) in now)
            {
                if (!triggerPairs.Contains((a, b)) && !triggerPairs.Contains((b, a)))
                {
                    SendTrigger(a, b, true);
                }
            }
            foreach ((Collider a, Collider b) in triggerPairs)
            {
                if (!now.Contains((a, b)) && !now.Contains((b, a)))
                {
                    SendTrigger(a, b, false);
                }
            }
            triggerPairs.Clear();
            triggerPairs.UnionWith(now);
        }

        static void SendTrigger(Collider a, Collider b, bool enter)
        {
            SendTriggerTo(a, b, enter);
            SendTriggerTo(b, a, enter);
        }

        // Tells the collider's object (and its rigidbody's object) about the other collider.
        static void SendTriggerTo(Collider self, Collider other, bool enter)
        {
            if (self.gameObject.isDestroyed)
            {
                return;
            }
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
            {
                targets.Add(rb.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.isDestroyed)
                    {
                        mb.Send(enter ? mb.messages.OnTriggerEnter : mb.messages.OnTriggerExit, other);
                    }
                }
            }
        }

        internal static void ResetState()
        {
            triggerPairs.Clear();
            contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }

    // Pairs compared by reference, so destroyed colliders never compare equal to each other.
    internal sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
    {
        public static readonly PairComparer Instance = new PairComparer();

        public bool Equals((Collider, Collider) a, (Collider, Collider) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);

        public int GetHashCode((Collider, Collider) p) => HashCode.Combine(RuntimeHelpers.GetHashCode(p.Item1), RuntimeHelpers.GetHashCode(p.Item2));
    }
}
