// Stand-in for the Discord Game SDK's Discord class: the connection to the local Discord client.
using System;
using System.Collections.Generic;

namespace Discord
{
    public class Discord : IDisposable
    {
        private readonly UserManager _userManager;
        private readonly ActivityManager _activityManager;
        private bool _userAnnounced;
        private bool _disposed;

        public Discord(long clientId, ulong flags)
        {
            if (!DiscordStandIn.ClientRunning)
                throw new ResultException(Result.NotRunning);

            _userManager = new UserManager();
            _activityManager = new ActivityManager();
            DiscordStandIn.Last = this;
        }

        public UserManager GetUserManager()
        {
            return _userManager;
        }

        public ActivityManager GetActivityManager()
        {
            return _activityManager;
        }

        /// <summary>
        /// The first run announces the current user; every run then answers the pending activity updates.
        /// </summary>
        public void RunCallbacks()
        {
            if (_disposed)
                throw new ResultException(Result.InternalError);

            if (!_userAnnounced)
            {
                _userAnnounced = true;
                _userManager.RaiseCurrentUserUpdate();
            }

            List<ActivityManager.UpdateActivityHandler> pending = _activityManager.TakePending();
            foreach (var callback in pending)
                callback?.Invoke(Result.Ok);
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
