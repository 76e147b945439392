/*
 * Exercises how dialogs stack and close in the booted game, using the failed-purchase notice, the
 * update prompt and the starter offer. The update prompt is driven by the served config version.
 * Each test boots through GameTest, taps buttons by name on the current dialog, and then reads
 * Current or the captured console output. These checks run right after the taps that cause them.
 */
using System;

using UnityEngine;
using Xunit;

using Titan.DialogStates;
using Titan.Managers;

namespace Titan.Tests
{
    public class FrameworkTests : GameTest
    {
        [Fact]
        public void FailedPurchaseNoticeClosesOnOk()
        {
            Boot();
            DialogState notice = Open(DialogStateEnum.DialogState_TransactionFailed);
            Assert.IsType<DialogState_TransactionFailed>(notice);

            Tap("btn_ok");

            Assert.Null(Current);
            Assert.False(notice.gameObject.activeSelf);
        }

        [Fact]
        public void UpdatePromptOpensAtStartAndUpdateOpensTheStore()
        {
            Boot(null, "latest_google_play_version=9.9");
            Assert.IsType<DialogState_UpdateAvailable>(Current);

            Tap("btn_update");

            // Opening the store shows up as an OpenURL line in the captured console output.
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", output.ToString());
            Assert.Null(Current);
        }

        [Fact]
        public void UpdatePromptClosesWithoutUrl()
        {
            Boot(null, "latest_google_play_version=9.9");
            Tap("btn_close");

            Assert.Null(Current);
            // An empty output shows that the close path writes no OpenURL line.
            Assert.Equal("", output.ToString());
        }

        [Theory]
        [InlineData("latest_google_play_version=", true)]
        [InlineData("latest_google_play_version=1.0", false)]
        public void UpdatePromptOnlyOnADifferentVersion(string served, bool stillAllowed)
        {
            // The cases depend on the app version being 1.0. An empty served version leaves
            // allowedToShow set. A served version equal to the app version clears allowedToShow
            // without opening the prompt.
            Assert.Equal("1.0", Application.version);
            Boot(null, served);

            Assert.Null(Current);
            Assert.Equal(stillAllowed, DialogState_UpdateAvailable.allowedToShow);
        }

        [Fact]
        public void UpdatePromptOpensOnceARun()
        {
            Boot(null, "latest_google_play_version=9.9");
            Tap("btn_close");
            // Re-entering the current game state gives the prompt another chance to open, but
            // after one close it stays shut.
            GameManager.Instance.CurrentGameState.OnEnterGameState();

            Assert.Null(Current);
        }

        [Fact]
        public void ClosingReturnsToTheDialogBelowWhoseUpdateStopsWhenClosed()
        {
            Boot(ThresholdReached);
            DialogState offer = Current;
            Assert.IsType<DialogState_StarterPack>(offer);
            DialogState notice = Open(DialogStateEnum.DialogState_TransactionFailed);
            Tap("btn_ok");
            Assert.Same(offer, Current);

            Tap("btn_close");
            // Moving the first-shown date three days back makes the closed offer's countdown run
            // out during the next Frame.
            Player.StarterPack_FirstShownDateTime = DateTime.Now.AddDays(-3);
            Open(DialogStateEnum.DialogState_TransactionFailed);
            Frame();

            // A running offer dialog would have closed the current dialog on expiry.
            Assert.Same(notice, Current);
            Assert.False(offer.gameObject.activeSelf);
        }
    }
}
