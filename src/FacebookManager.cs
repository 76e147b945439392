using Facebook.Unity;

using Titan.DialogStates;

namespace Titan.Managers
{
    public class FacebookManager
    {
        public static readonly FacebookManager Instance = new FacebookManager();

        public void Login()
        {
            FB.LogIn();
        }

        /// <summary>
        /// An open Settings dialog shows the connect text again.
        /// </summary>
        public void Logout()
        {
            FB.LogOut();
            if (GameManager.Instance.CurrentDialogState is DialogState_Settings settings)
                settings.SetFacebookConnectText();
        }
    }
}
