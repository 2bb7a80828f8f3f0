// Stand-in for the Facebook sign-in SDK, written for this project to run the game under .NET: it
// initialises at once, nobody is signed in, and every login attempt is refused (logged
// "[facebook] ...").
using System;
using UnityEngine;

namespace Facebook
{
    public static class FacebookSdk
    {
        public static void Init(Action onInitComplete)
        {
            onInitComplete();
        }

        /// <summary>
        /// Calls back with the signed-in user's id, or null when the login is refused.
        /// </summary>
        public static void LogIn(Action<string> onResult)
        {
            Debug.Log("[facebook] login refused");
            onResult(null);
        }

        public static void LogOut()
        {
        }
    }
}
