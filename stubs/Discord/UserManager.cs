// Stand-in for the Discord Game SDK's UserManager and User: the current user is the operating system's user.
using System;

namespace Discord
{
    public struct User
    {
        public long Id;
        public string Username;
        public string Discriminator;
        public string Avatar;
    }

    public class UserManager
    {
        public delegate void CurrentUserUpdateHandler();

        public event CurrentUserUpdateHandler OnCurrentUserUpdate;

        private readonly User _currentUser = new User
        {
            Id = 1,
            Username = Environment.UserName,
            Discriminator = "0",
            Avatar = ""
        };

        public User GetCurrentUser()
        {
            return _currentUser;
        }

        internal void RaiseCurrentUserUpdate()
        {
            OnCurrentUserUpdate?.Invoke();
        }
    }
}
