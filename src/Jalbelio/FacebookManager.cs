/*
 * Constructing the manager announces the instance as the sticky provider and starts the SDK; when
 * init completes it either logs in or starts the session at once. Login stores user data on
 * success, publishes Login or LoginFailed, and then starts the session. SessionStart is published
 * at most once and carries whether user data existed at that moment; later logins and logouts
 * publish only their own events.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.SocialFacebook;
using Facebook;

namespace Jalbelio
{
    /// <summary>
    /// Facebook sign-in over the SDK, announced as the sticky provider. At init it tries to log in
    /// when autoLoginAtInit; SessionStart follows the first result.
    /// </summary>
    public class FacebookManager : MHModel
    {
        /// <summary>
        /// Read in AtInit, so it only takes effect if set before the SDK's init callback runs.
        /// </summary>
        public bool autoLoginAtInit = true;
        public FacebookUserData userData;

        bool initialized;
        bool sessionStarted;

        public FacebookManager()
        {
            eventBus.Publish(new StickyChannel.ProviderRequestAsync<FacebookManager>(this));
            FacebookSdk.Init(AtInit);
        }

        /// <summary>
        /// Concatenates the id into a fixed address that asks for the large picture.
        /// </summary>
        public static string BuildAvatarFacebookUrl(string fbid)
        {
            return "https://graph.facebook.com/" + fbid + "/picture?type=large";
        }

        public bool IsInitialized()
        {
            return initialized;
        }

        public bool isLoggedInAndHasData()
        {
            // True only after a successful Login and until Logout.
            return userData != null;
        }

        void AtInit()
        {
            initialized = true;
            if (autoLoginAtInit)
            {
                Login();
            }
            else
            {
                StartSession();
            }
        }

        void StartSession()
        {
            if (!sessionStarted)
            {
                sessionStarted = true;
                eventBus.Publish(new FacebookChannel.SessionStart(isLoggedInAndHasData()));
            }
        }

        public void Login()
        {
            FacebookSdk.LogIn(fbId =>
            {
                // A null id counts as refusal; userData keeps any value from an earlier login.
                if (fbId == null)
                {
                    Log("login refused");
                    eventBus.Publish(new FacebookChannel.LoginFailed());
                }
                else
                {
                    userData = new FacebookUserData(fbId);
                    eventBus.Publish(new FacebookChannel.Login());
                }
                // Runs on both outcomes, so the first login result, success or failure, starts the
                // session.
                StartSession();
            });
        }

        public void Logout()
        {
            FacebookSdk.LogOut();
            // Logging out clears the data but never publishes another SessionStart.
            userData = null;
            eventBus.Publish(new FacebookChannel.Logout());
        }
    }
}
