namespace Jalbelio.Events
{
    /// <summary>
    /// Facebook sign-in: the result of a login try, logouts, the session's start and the
    /// login/logout buttons.
    /// </summary>
    public class FacebookChannel : GameEvent
    {
        public string channelName = "FacebookChannel";

        public class Login : FacebookChannel { }

        public class LoginFailed : FacebookChannel { }

        public class Logout : FacebookChannel { }

        /// <summary>
        /// Once per run, after the first login try: whether the player is signed in.
        /// </summary>
        public class SessionStart : FacebookChannel
        {
            public bool connected;

            public SessionStart(bool connected)
            {
                this.connected = connected;
            }
        }

        public class FacebookButtonPressed : FacebookChannel
        {
            public bool isLogout;

            public FacebookButtonPressed(bool isLogout)
            {
                this.isLogout = isLogout;
            }
        }
    }
}
