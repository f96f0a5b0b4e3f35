// Stand-in for the Discord Game SDK's ActivityManager: keeps the last activity and queues the update callbacks.
using System.Collections.Generic;

namespace Discord
{
    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);

        private readonly List<UpdateActivityHandler> _pending = new List<UpdateActivityHandler>();

        /// <summary>
        /// Stand-in's own: the activity most recently sent to Discord.
        /// </summary>
        public Activity LastActivity { get; private set; }

        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            LastActivity = activity;
            _pending.Add(callback);
        }

        internal List<UpdateActivityHandler> TakePending()
        {
            var pending = new List<UpdateActivityHandler>(_pending);
            _pending.Clear();
            return pending;
        }
    }
}
