// Stand-in for Mirror's NetworkAnimator, NetworkTransform(Base), transports and NetworkTime.
using UnityEngine;

namespace Mirror
{
    // Triggers set on the server reach the animator directly: host and clients share the objects here.
    public class NetworkAnimator : NetworkBehaviour
    {
        public Animator animator;

        public void SetTrigger(string triggerName)
        {
            Target()?.SetTrigger(triggerName);
        }

        public void ResetTrigger(string triggerName)
        {
            Target()?.ResetTrigger(triggerName);
        }

        private Animator Target()
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
            return animator != null ? animator : null;
        }
    }

    public abstract class NetworkTransformBase : NetworkBehaviour
    {
        protected abstract Transform targetComponent { get; }

        // Clears interpolation state; there is none in this stand-in.
        public virtual void Reset()
        {
        }

        [ClientRpc]
        public void RpcTeleport(Vector3 destination)
        {
            Reset();
            targetComponent.position = destination;
        }
    }

    public class NetworkTransform : NetworkTransformBase
    {
        protected override Transform targetComponent => transform;
    }

    public abstract class Transport : MonoBehaviour
    {
        public static Transport active;

        public ushort Port = 7777;
    }

    public class KcpTransport : Transport
    {
    }

    public class TelepathyTransport : Transport
    {
    }

    public static class NetworkTime
    {
        public static double time => Time.unscaledTime;
        public static double localTime => Time.unscaledTime;
    }
}
