/*
 * Passes Google Play sign-in queries and requests straight to the Play Games service and returns
 * its answers unchanged.
 */
using Services;

namespace Titan.Managers
{
    public class GooglePlayManager
    {
        public static readonly GooglePlayManager Instance = new GooglePlayManager();

        public bool IsUserAuthenticated()
        {
            return PlayGames.IsAuthenticated;
        }

        public bool SignIn(bool silent)
        {
            return PlayGames.Authenticate(silent);
        }
    }
}
