using UnityEngine;
using UnityEngine.UI;

using Titan.Managers;

namespace Titan.Ui
{
    public class HomeUiController : UiController
    {
        [SerializeField] private GameObject     btn_specialOffer;
        [SerializeField] private Text           txt_specialOfferTimer;
        [SerializeField] private GameObject     facebookFriendsLevelTree;

        /// <summary>
        /// The home screen starts with no offer shown and the friends' tree as the login state says.
        /// </summary>
        private void Awake()
        {
            SetSpecialOfferVisibility(false);
            RefreshFacebookFriendsLevelTree();
        }

        public void ToggleMusic()
        {
            Player player               = PlayerManager.Instance.CurrentPlayer;
            player.AudioMusicEnabled    = !player.AudioMusicEnabled;
        }

        public void ToggleSFX()
        {
            Player player               = PlayerManager.Instance.CurrentPlayer;
            player.AudioSFXEnabled      = !player.AudioSFXEnabled;
        }

        public void SetSpecialOfferTimerText(string text)
        {
            txt_specialOfferTimer.text = text;
        }

        public void SetSpecialOfferVisibility(bool visible)
        {
            btn_specialOffer.SetActive(visible);
        }

        /// <summary>
        /// The friends' level tree shows only while logged in to Facebook.
        /// </summary>
        public void RefreshFacebookFriendsLevelTree()
        {
            facebookFriendsLevelTree.SetActive(Facebook.Unity.FB.IsLoggedIn);
        }
    }
}
