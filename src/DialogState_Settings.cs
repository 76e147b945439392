/*
 * Runs the settings dialog. Awake binds every button to a value of a private action enum, caches
 * the home UI controller and the current player, sets the checkmarks and the platform panels, and
 * sizes the scroll content from the rows still active. OnEnterDialogState re-reads Google Play and
 * Facebook sign-in and the audio and notification flags on each opening. HandleUiEvent sends each
 * click to a manager or to the player, and UpdateDialogState polls Facebook login every frame to
 * keep its label current. HUIC and player are assigned only in Awake, so every later method relies
 * on Awake having run first and keeps using the player object cached there.
 */
using UnityEngine;
using UnityEngine.UI;

using Titan;
using Titan.Ui;
using Titan.Level;
using Titan.Match.PadColorScheme;
using Titan.Localization;
using Titan.GameStates;
using Titan.Managers;

namespace Titan.DialogStates
{
    public class DialogState_Settings : DialogState
    {
        /// <summary>
        /// Each value is bound to one button in Awake and passed back as event data; HandleUiEvent
        /// switches on it and ignores data of any other type.
        /// </summary>
        private enum DialogAction_Settings
        {
              Close
            , GameCenter
            , FacebookConnect
            , Music
            , SoundFX
            , Notifications
            , PrivacyPolicy
            , Contact
            , MagneticPad
            , LanguageNext
            , LanguagePrevious
            , IOS_RestorePurchases
        }

        [SerializeField] private UiButton           btn_Close;
        
        [Header("Others")]
        [SerializeField] private GameObject         verticalLayoutContainer;
        [SerializeField] private ScrollRect         scrollRect;
        [SerializeField] private RectTransform      scrollContent;

        [Header("Game Center")]
        [SerializeField] private GameObject         gameCenterPanel;
        [SerializeField] private UiButton           btn_GameCenter;
        [SerializeField] private GameObject         gameCenterConnectedState;

        [SerializeField] private UiButton           btn_FacebookConnect;

        [SerializeField] private LocalizationController   googleConnect;
        [SerializeField] private LocalizationController   googleConnectDescription;
        /// <summary>
        /// These keys are swapped onto googleConnect and googleConnectDescription by the Google
        /// Play authentication branches in OnEnterDialogState and by SetGoogleConnectedText.
        /// </summary>
        private const string                        GOOGLE_CONNECT                  = "GOOGLE_CONNECT";
        private const string                        GOOGLE_CONNECT_DESCRIPTION      = "GOOGLE_SAVE_PROGRESS";
        private const string                        GOOGLE_CONNECTED                = "GOOGLE_CONNECTED";
        private const string                        GOOGLE_CONNECTED_DESCRIPTION    = "GOOGLE_PROGRESS_IS_SAVED"; 

        [Header("IOS Restore Purchases")]
        [SerializeField] private GameObject         ios_restorePurchasesPanel;
        [SerializeField] private UiButton           btn_ios_restorePurchases;
        
        [Header("Facebook")]
        [SerializeField] private LocalizationController   facebookConnect;
        /// <summary>
        /// Records which Facebook key facebookConnect currently shows: 0 for FACEBOOK_CONNECTED, 1
        /// for FACEBOOK_CONNECT. UpdateDialogState compares it with the login state so the key is
        /// rewritten only when the two disagree.
        /// </summary>
        private int                                 facebookLocalizationId  = 0;
        private const string                        FACEBOOK_CONNECT        = "FACEBOOK_CONNECT";
        private const string                        FACEBOOK_CONNECTED      = "FACEBOOK_CONNECTED";
        
        [Header("Music")]
        [SerializeField] private UiButton           btn_Music;
        [SerializeField] private Image              check_Music;

        [Header("SFX")]
        [SerializeField] private UiButton           btn_SoundFX;
        [SerializeField] private Image              check_SoundFX;

        [Header("Magnetic pad")]
        [SerializeField] private UiButton           btn_MagneticPad;
        [SerializeField] private Image              check_MagneticPad;

        [Header("Notifications")]
        [SerializeField] private UiButton           btn_Notifications;
        [SerializeField] private Image              check_Notifications;

        [Header("Language")]
        [SerializeField] private UiButton           btn_languageNext;
        [SerializeField] private UiButton           btn_languagePrevious;

        [Space]
        [SerializeField] private UiButton           btn_PrivacyPolicy;
        [SerializeField] private UiButton           btn_Contact;

        [Space]
        [SerializeField] private Text               txt_uniqueDeviceId;

        /// <summary>
        /// Cast from the current game state's UI controller in Awake, so entering this dialog from
        /// a state whose controller is not a HomeUiController throws an InvalidCastException there.
        /// </summary>
        private HomeUiController                    HUIC;
        private Player                              player;

        protected override void Awake()
        {
            base.Awake();
            btn_Close.                      BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.Close);
            btn_GameCenter.                 BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.GameCenter);
            btn_FacebookConnect.            BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.FacebookConnect);
            btn_Music.                      BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.Music);
            btn_SoundFX.                    BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.SoundFX);
            btn_Notifications.              BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.Notifications);
            btn_PrivacyPolicy.              BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.PrivacyPolicy);
            btn_Contact.                    BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.Contact);
            btn_MagneticPad.                BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.MagneticPad);
            btn_languageNext.               BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.LanguageNext);
            btn_languagePrevious.           BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.LanguagePrevious);
            btn_ios_restorePurchases.       BindEvent(UiButtonEventType.OnPointerClick, DialogAction_Settings.IOS_RestorePurchases);
            
            HUIC            = (HomeUiController)GameManager.Instance.CurrentGameState.UiController;

            player          = PlayerManager.Instance.CurrentPlayer;

            check_Music.                    gameObject.SetActive(player.AudioMusicEnabled);
            check_SoundFX.                  gameObject.SetActive(player.AudioSFXEnabled);
            check_Notifications.            gameObject.SetActive(player.NotificationsEnabled);
            // This checkmark follows whether pad 1 is equipped. It is set here and in
            // ToggleMagneticPad only, not on each entry like the audio and notification checks.
            check_MagneticPad.              gameObject.SetActive(player.EquippedPadId == 1);
            // The Game Center panel is active on Android builds only, and the restore-purchases
            // panel on iOS builds only.
            gameCenterPanel.                SetActive(BuildInfo.IsAndroid());
                        
            ios_restorePurchasesPanel.      SetActive(BuildInfo.IsIos());

            // Only non-release Android builds enable this text, which shows the app version and
            // the device ID on two lines.
            if (BuildInfo.IsAndroid() && !BuildInfo.IsRelease()) {
                txt_uniqueDeviceId.         enabled         = true;
                txt_uniqueDeviceId.         text            = "app version: " + Application.version + "\nID: " + Utility.GetAndroidUniqueDeviceId();
            }

            // Release builds hide the magnetic pad row before the rows are counted below, so it
            // takes no space in the scroll content.
            if (BuildInfo.IsRelease()) {
                btn_MagneticPad.            gameObject.     SetActive(false);
            }

            // The count runs after all the SetActive calls above, so any row hidden there shrinks
            // the content; activeSelf reads each child's own flag. Example: 6 active rows give a
            // height of 770 + 6 * 200 = 1970, and the existing width is kept.
            int activeGameContentSize = 0;
            for (int i = 0; i < verticalLayoutContainer.transform.childCount; i++) {
                if (verticalLayoutContainer.transform.GetChild(i).gameObject.activeSelf) {
                    activeGameContentSize += 1;
                }
            }
            scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x, 770 + activeGameContentSize * 200);
        }
        
        public override void OnEnterDialogState()
        {
            base.OnEnterDialogState();
            
            // A vertical normalized position of 1 is the top of a ScrollRect, so each opening
            // starts scrolled to the top.
            scrollRect.verticalNormalizedPosition = 1;

            // When the user is authenticated, the connected texts and the connected-state object
            // are shown and the sign-in button is hidden; otherwise it is the reverse.
            bool isGameCenterAuthenticated = GooglePlayManager.Instance.IsUserAuthenticated();

            if (isGameCenterAuthenticated) {
                googleConnect.LocalizationKey = GOOGLE_CONNECTED;
                googleConnectDescription.LocalizationKey = GOOGLE_CONNECTED_DESCRIPTION;
                btn_GameCenter.gameObject.SetActive(false);
                gameCenterConnectedState.SetActive(true);
            }else {
                googleConnect.LocalizationKey = GOOGLE_CONNECT;
                googleConnectDescription.LocalizationKey = GOOGLE_CONNECT_DESCRIPTION;
                btn_GameCenter.gameObject.SetActive(true);
                gameCenterConnectedState.SetActive(false);
            }

            // The label and facebookLocalizationId are set together, so UpdateDialogState starts
            // from a matching pair.
            if (Facebook.Unity.FB.IsLoggedIn) {
                facebookConnect.LocalizationKey = FACEBOOK_CONNECTED;
                facebookLocalizationId          = 0;
            }else {
                facebookConnect.LocalizationKey = FACEBOOK_CONNECT;
                facebookLocalizationId          = 1;
            }

            // These are re-read on every entry because Awake runs once per instance, while the
            // flags may change between openings.
            check_Music.            gameObject.SetActive(player.AudioMusicEnabled);
            check_SoundFX.          gameObject.SetActive(player.AudioSFXEnabled);
            check_Notifications.    gameObject.SetActive(player.NotificationsEnabled);
        }

        public override void HandleUiEvent(object data)
        {
            if(data is DialogAction_Settings) {
                switch((DialogAction_Settings)data) {

                    case DialogAction_Settings.Close: {
                        GameManager.Instance.CloseCurrentDialog();
                        break;
                    }

                    case DialogAction_Settings.GameCenter: {
                        PlayerManager.Instance.GooglePlaySignIn(false);
                        break;
                    }

                    // Logs out when already logged in and logs in otherwise, refreshing the
                    // friends level tree straight after either call. The button label is not
                    // changed here; the per-frame check in UpdateDialogState updates it once the
                    // login state actually flips.
                    case DialogAction_Settings.FacebookConnect: {
                        if (Facebook.Unity.FB.IsLoggedIn) {
                            FacebookManager.Instance.Logout();
                            ((HomeUiController)HomeGameState.Instance.UiController).RefreshFacebookFriendsLevelTree();
                        }
                        else {
                            FacebookManager.Instance.Login();
                            ((HomeUiController)HomeGameState.Instance.UiController).RefreshFacebookFriendsLevelTree();
                        }
                        break;
                    }

                    // The toggle goes through the home UI controller. The checkmark is then
                    // re-read from the player rather than flipped, so it shows whatever state the
                    // toggle left.
                    case DialogAction_Settings.Music: {
                        HUIC.ToggleMusic();
                        check_Music.gameObject.SetActive(player.AudioMusicEnabled);
                        break;
                    }

                    case DialogAction_Settings.SoundFX: {
                        HUIC.ToggleSFX();
                        check_SoundFX.gameObject.SetActive(player.AudioSFXEnabled);
                        break;
                    }

                    case DialogAction_Settings.Notifications: {
                        // Notifications are flipped directly on the player, and no save is made
                        // here.
                        player.NotificationsEnabled = !player.NotificationsEnabled;
                        check_Notifications.gameObject.SetActive(player.NotificationsEnabled);
                        break;
                    }

                    case DialogAction_Settings.PrivacyPolicy: {
                        Application.OpenURL("http://studio.example/privacy-policy/");
                        break;
                    }

                    case DialogAction_Settings.Contact: {
                        Application.OpenURL("http://studio.example/contact-us/");
                        break;
                    }

                    case DialogAction_Settings.MagneticPad: {
                        ToggleMagneticPad();
                        break;
                    }

                    case DialogAction_Settings.LanguageNext: {
                        LocalizationManager.NextLanguage();
                        break;
                    }

                    case DialogAction_Settings.LanguagePrevious: {
                        LocalizationManager.PreviousLanguage();
                        break;
                    }

                    // Reachable only through the restore-purchases panel, which Awake makes
                    // visible on iOS builds only.
                    case DialogAction_Settings.IOS_RestorePurchases: {
                        IabManager.Instance.RestorePurchases();
                        break;
                    }

                }
            }
        }

        public override void UpdateDialogState()
        {
            base.UpdateDialogState();

            // Runs every frame, but the id check writes the key only on a change. For example, a
            // login seen with id 1 sets FACEBOOK_CONNECTED and id 0, and later frames do nothing
            // until a logout flips it back.
            if(Facebook.Unity.FB.IsLoggedIn && facebookLocalizationId == 1) {
                facebookConnect.LocalizationKey     = FACEBOOK_CONNECTED;
                facebookLocalizationId              = 0;
            }
            else if(Facebook.Unity.FB.IsLoggedIn == false && facebookLocalizationId == 0) {
                facebookConnect.LocalizationKey     = FACEBOOK_CONNECT;
                facebookLocalizationId              = 1;
            }
        }

        /// <summary>
        /// If pad 1 is equipped, equips pad 0 and clears the check. Otherwise reads pad 1's status:
        /// Owned equips it, ReadyToBuyUsingRealMoney calls BuyPad and saves, and any other status
        /// changes nothing. In that branch the checkmark is then taken from the id actually
        /// equipped, and EquipPadSkin runs on every path.
        /// </summary>
        private void ToggleMagneticPad()
        {
            if(player.EquippedPadId == 1) {
                player.EquipPad(0, 0);   
                check_MagneticPad.  gameObject.SetActive(false);
            }
            else {
                PadColorSchemeStatus padColorSchemeStatus;
                player.GetPadColorSchemeStatus(1, 0, out padColorSchemeStatus);
                if(padColorSchemeStatus == PadColorSchemeStatus.Owned) 
                    player.EquipPad(1, 0);
                else if(padColorSchemeStatus == PadColorSchemeStatus.ReadyToBuyUsingRealMoney) {
                    player.BuyPad(1, 0);
                    GameManager.Instance.SaveGame();
                }
                check_MagneticPad.  gameObject.SetActive(player.EquippedPadId == 1);
            }
            player.EquipPadSkin();
        }

        /// <summary>
        /// Sets the same four values as the authenticated branch of OnEnterDialogState, for callers
        /// outside this class while the dialog exists.
        /// </summary>
        public void SetGoogleConnectedText()
        {
            googleConnect.LocalizationKey = GOOGLE_CONNECTED;
            googleConnectDescription.LocalizationKey = GOOGLE_CONNECTED_DESCRIPTION;
            btn_GameCenter.gameObject.SetActive(false);
            gameCenterConnectedState.SetActive(true);
        }

        /// <summary>
        /// Changes only the label, not facebookLocalizationId, so the next UpdateDialogState frame
        /// still compares the login state against the previous id.
        /// </summary>
        public void SetFacebookConnectText()
        {
            facebookConnect.LocalizationKey = FACEBOOK_CONNECT;
        }
    }
}
