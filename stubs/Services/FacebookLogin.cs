// Stand-in for the Facebook SDK calls of the challenge kit's Facebook handler (login, logout,
// friends list): there is no Facebook here, so a login attempt answers "not logged in" and the
// friends list is empty.
using System;

namespace ZENVINIA
{
    public static class FacebookSDK
    {
        public static void LogIn(Action<bool> result)
        {
            Console.Error.WriteLine("[facebook] login: no Facebook service, not logged in");
            result(false);
        }

        public static void LogOut()
        {
        }

        public static void GetFriends(Action<string[]> result)
        {
            result(new string[0]);
        }
    }
}
