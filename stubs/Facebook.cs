// Stand-in for the Facebook SDK, which can't be reached here: a login and a logout that always succeed.
namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }

        public static void LogIn() => IsLoggedIn = true;
        public static void LogOut() => IsLoggedIn = false;
    }
}
