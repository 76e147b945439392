/*
 * Checks the settings dialog against the booted game. It covers what the dialog mirrors from the
 * save on opening, what the platform and build type show or hide, and what each button changes in
 * the player, the sign-in services, the home screen and the console. OpenSettings sets the
 * platform and debug flag and installs the prefab layout hook before opening, so the moved rows
 * already sit in the layout container when the dialog measures its content. Assertions then read
 * the live player, the saved file or children found by name.
 */
using Facebook.Unity;
using Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using Titan.DialogStates;

namespace Titan.Tests
{
    public class SettingsTests : GameTest
    {
        private static DialogState OpenSettings(RuntimePlatform platform, bool release = false)
        {
            Application.platform    = platform;
            Debug.isDebugBuild      = !release;
            // The prefab's rows: these four stand in the vertical layout container.
            Engine.PrefabLayout     = behaviour => {
                // Only the settings dialog has its rows moved; other behaviours pass through
                // untouched.
                if (behaviour is DialogState_Settings)
                    foreach (string row in new[] { "gameCenterPanel", "ios_restorePurchasesPanel", "btn_MagneticPad", "btn_Music" })
                        Child(behaviour, row).transform.parent = Child(behaviour, "verticalLayoutContainer").transform;
            };
            return Open(DialogStateEnum.DialogState_Settings);
        }

        private static float ContentHeight(DialogState settings) => Child(settings, "scrollContent").GetComponent<RectTransform>().sizeDelta.y;

        [Fact]
        public void OpeningOnAndroidMirrorsTheSaveAndShowsGoogleAndTheDeviceLine()
        {
            // The save turns music off and buys pad 1, so on opening the music check should be off
            // and the pad check on.
            Boot(player => { player.AudioMusicEnabled = false; player.BuyPad(1, 0); });
            DialogState settings = OpenSettings(RuntimePlatform.Android);

            Assert.False(Shown(settings, "check_Music"));
            Assert.True(Shown(settings, "check_SoundFX"));
            Assert.True(Shown(settings, "check_Notifications"));
            Assert.True(Shown(settings, "check_MagneticPad"));
            Assert.True(Shown(settings, "gameCenterPanel"));
            Assert.False(Shown(settings, "ios_restorePurchasesPanel"));
            // In a debug build the device line holds the app version and the device identifier on
            // two lines.
            Assert.Equal("app version: 1.0\nID: " + SystemInfo.deviceUniqueIdentifier, Text(settings, "txt_uniqueDeviceId"));
            // The expected height is 770 plus 200 for each counted row; here 3 rows give 1370.
            Assert.Equal(770 + 3 * 200, ContentHeight(settings));
        }

        [Fact]
        public void ReleaseHidesThePadRowBeforeTheRowsAreCounted()
        {
            Boot();
            DialogState settings = OpenSettings(RuntimePlatform.IPhonePlayer, release: true);

            Assert.False(Shown(settings, "btn_MagneticPad"));
            Assert.True(Shown(settings, "ios_restorePurchasesPanel"));
            // In release the device line text is left null.
            Assert.Null(Text(settings, "txt_uniqueDeviceId"));
            // With the pad row hidden, one row fewer is counted: 770 + 2 * 200 = 1170.
            Assert.Equal(770 + 2 * 200, ContentHeight(settings));
        }

        [Fact]
        public void EachOpeningScrollsToTopAndRereadsSignInAndChecks()
        {
            Boot();
            DialogState settings = OpenSettings(RuntimePlatform.Android);
            Assert.Equal("Connect", Label(settings, "googleConnect"));
            Assert.Equal("Save your progress with Google Play", Label(settings, "googleConnectDescription"));
            Assert.Equal("Connect to Facebook", Label(settings, "facebookConnect"));
            Tap("btn_Close");

            // Scrolling to the bottom and changing sign-in and sound while the dialog is closed
            // shows that reopening rereads them instead of keeping the earlier state.
            Child(settings, "scrollRect").GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
            PlayGames.Authenticate(true);
            FB.LogIn();
            Player.AudioSFXEnabled = false;
            // Reopening returns the same dialog instance, so its children are checked on the
            // reused object.
            Assert.Same(settings, Open(DialogStateEnum.DialogState_Settings));

            // A normalized position of 1 is the top of a ScrollRect.
            Assert.Equal(1, Child(settings, "scrollRect").GetComponent<ScrollRect>().verticalNormalizedPosition);
            Assert.Equal("Connected", Label(settings, "googleConnect"));
            Assert.Equal("Your progress is saved", Label(settings, "googleConnectDescription"));
            Assert.Equal("Connected to Facebook", Label(settings, "facebookConnect"));
            Assert.False(Shown(settings, "check_SoundFX"));
        }

        [Fact]
        public void TogglesFlipThePlayerFlagsAndTheChecksFollow()
        {
            Boot();
            DialogState settings = OpenSettings(RuntimePlatform.Android);
            // Each toggle starts on in a fresh save, so one tap turns it off.
            Tap("btn_Music");
            Tap("btn_SoundFX");
            Tap("btn_Notifications");

            Assert.False(Player.AudioMusicEnabled || Player.AudioSFXEnabled || Player.NotificationsEnabled);
            Assert.False(Shown(settings, "check_Music") || Shown(settings, "check_SoundFX") || Shown(settings, "check_Notifications"));
            Tap("btn_Music");
            Assert.True(Player.AudioMusicEnabled && Shown(settings, "check_Music"));
        }

        [Fact]
        public void GoogleSignInShowsTheConnectedState()
        {
            Boot();
            DialogState settings = OpenSettings(RuntimePlatform.Android);
            // Signing in replaces the connect button with the connected state, and it also changes
            // both labels.
            Tap("btn_GameCenter");

            Assert.Equal("Connected", Label(settings, "googleConnect"));
            Assert.Equal("Your progress is saved", Label(settings, "googleConnectDescription"));
            Assert.False(Shown(settings, "btn_GameCenter"));
            Assert.True(Shown(settings, "gameCenterConnectedState"));
        }

        [Fact]
        public void FacebookLogsInAndOutWithTreeAndLabelFollowing()
        {
            Boot();
            DialogState settings = OpenSettings(RuntimePlatform.Android);
            Tap("btn_FacebookConnect");
            // Each tap is followed by a Frame before the login state, the home level tree and the
            // label are read.
            Frame();

            Assert.True(FB.IsLoggedIn);
            Assert.True(Shown(HomeUi, "facebookFriendsLevelTree"));
            Assert.Equal("Connected to Facebook", Label(settings, "facebookConnect"));

            Tap("btn_FacebookConnect");
            Frame();
            Assert.False(FB.IsLoggedIn);
            Assert.False(Shown(HomeUi, "facebookFriendsLevelTree"));
            Assert.Equal("Connect to Facebook", Label(settings, "facebookConnect"));
        }

        [Fact]
        public void LanguagesCycleBothWaysAndEveryLabelFollows()
        {
            Boot();
            DialogState settings = OpenSettings(RuntimePlatform.Android);
            // From English both neighbours are German, so the language list wraps in either
            // direction.
            Tap("btn_languagePrevious");
            Assert.Equal("Verbinden", Label(settings, "googleConnect"));
            Assert.Equal("Mit Facebook verbinden", Label(settings, "facebookConnect"));

            Tap("btn_languageNext");
            Assert.Equal("Connect", Label(settings, "googleConnect"));
            Tap("btn_languageNext");
            Assert.Equal("Verbinden", Label(settings, "googleConnect"));
            // This last tap only asserts that the button still taps from German.
            Tap("btn_languageNext");
        }

        [Fact]
        public void PolicyAndContactOpenTheirPages()
        {
            Boot();
            OpenSettings(RuntimePlatform.Android);
            Tap("btn_PrivacyPolicy");
            Tap("btn_Contact");

            // Carriage returns are stripped, so the newline-separated expectation matches whatever
            // line ending the console writes.
            Assert.Equal("OpenURL http://studio.example/privacy-policy/\nOpenURL http://studio.example/contact-us/\n", output.ToString().Replace("\r", ""));
        }

        [Fact]
        public void MagneticPadIsBoughtEquippedAndUnequipped()
        {
            Boot();
            DialogState settings = OpenSettings(RuntimePlatform.Android);
            Tap("btn_MagneticPad");

            // The equip is read from the saved file, while the unequip below is read from the live
            // player.
            Assert.Equal(1, Saved.EquippedPadId);
            Assert.Equal(1, Player.PadSkinId);
            Assert.True(Shown(settings, "check_MagneticPad"));

            Tap("btn_MagneticPad");
            Assert.Equal(0, Player.EquippedPadId);
            Assert.Equal(0, Player.PadSkinId);
            Assert.False(Shown(settings, "check_MagneticPad"));
        }

        [Fact]
        public void RestoreGrantsOnlyWhatTheStoreSaysIsOwned()
        {
            Boot();
            OpenSettings(RuntimePlatform.IPhonePlayer);
            // With nothing owned in the store, restore grants nothing and leaves the player
            // unpaid.
            Tap("btn_ios_restorePurchases");
            Assert.False(Player.IsPayingUser);

            // Once bundle_1_a is owned, restore ends the starter offer and grants its primary
            // currency, and both are persisted.
            BillingStore.OwnForTests("bundle_1_a");
            Tap("btn_ios_restorePurchases");
            Assert.True(Saved.StarterPack_IsOfferOver);
            Assert.Equal(10000, Saved.PrimaryCurrency);
        }

        [Fact]
        public void CloseClosesTheDialog()
        {
            Boot();
            DialogState settings = OpenSettings(RuntimePlatform.Android);
            Tap("btn_Close");

            Assert.Null(Current);
            // Closing deactivates the dialog's object as well as clearing Current.
            Assert.False(settings.gameObject.activeSelf);
        }
    }
}
