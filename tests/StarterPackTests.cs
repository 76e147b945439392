/*
 * Follows the starter pack offer from boot to its end. It checks when the offer opens at start,
 * what its texts and countdown show, and when a running offer reopens or stays shut. It also
 * checks how expiry, buying and closing change the player and the home screen. Save state is set
 * through Boot's callback, and duration and variant come from served config lines. Time is moved
 * by rewriting the first-shown date on the live player before a Frame.
 */
using System;

using Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using Titan.DialogStates;
using Titan.Ui;

namespace Titan.Tests
{
    public class StarterPackTests : GameTest
    {
        [Fact]
        public void OfferOpensAtStartWithVariantTextsPricesAndCountdown()
        {
            Boot(ThresholdReached, "bundle_1_duration_minutes=120");
            DialogState offer = Current;

            Assert.IsType<DialogState_StarterPack>(offer);
            Assert.Equal("70% OFF", Text(offer, "txt_discount"));
            Assert.Equal("$4.99", Text(offer, "txt_price"));
            Assert.Equal("$19.99", Text(offer, "txt_priceOld"));
            // With a 120-minute duration the countdown reads 02:00:00, or 01:59:59 if a second
            // ticks over between showing and reading it.
            Assert.Contains(Text(offer, "txt_timeLeft"), new[] { "02:00:00", "01:59:59" });
            Assert.True(Saved.StarterPack_isOfferInProgress);
            // The shown dates must already be saved and must match the live player.
            Assert.Equal(Player.StarterPack_FirstShownDateTime, Saved.StarterPack_FirstShownDateTime);
            Assert.Equal(Player.StarterPack_LastShownDateTime, Saved.StarterPack_LastShownDateTime);
        }

        [Fact]
        public void VariantBShowsItsDiscountAndPrice()
        {
            // The experiment line selects variant b, which changes the discount and the price.
            Boot(ThresholdReached, "experiment_1=exp_1_b");

            Assert.Equal("80% OFF", Text(Current, "txt_discount"));
            Assert.Equal("$3.99", Text(Current, "txt_price"));
        }

        [Theory]
        [InlineData("level not completed")]
        [InlineData("pad owned")]
        [InlineData("shown within 12 hours")]
        public void OfferStaysClosed(string why)
        {
            Boot(player => {
                ThresholdReached(player);
                // Levels[2] is the third completed entry that ThresholdReached adds.
                if (why == "level not completed") player.Levels[2].levelCompleted = false;
                if (why == "pad owned") player.BuyPad(1, 0);
                if (why == "shown within 12 hours") {
                    player.StarterPack_isOfferInProgress    = true;
                    // The first show is 13 hours back but the last only 11, so the 12-hour wait is
                    // counted from the last show.
                    player.StarterPack_FirstShownDateTime   = DateTime.Now.AddHours(-13);
                    player.StarterPack_LastShownDateTime    = DateTime.Now.AddHours(-11);
                }
            });

            Assert.Null(Current);
        }

        [Fact]
        public void RunningOfferReopensAfter12HoursKeepingItsCountdown()
        {
            DateTime firstShown = DateTime.Now.AddHours(-13);
            Boot(player => {
                ThresholdReached(player);
                player.StarterPack_isOfferInProgress    = true;
                player.StarterPack_FirstShownDateTime   = firstShown;
                player.StarterPack_LastShownDateTime    = firstShown;
            });

            Assert.IsType<DialogState_StarterPack>(Current);
            // The first-shown date stays as saved, so the countdown keeps running from the
            // original show.
            Assert.Equal(firstShown, Player.StarterPack_FirstShownDateTime);
        }

        [Fact]
        public void ExpiryWhileOpenClosesTheOfferForGood()
        {
            Boot(ThresholdReached, "bundle_1_duration_minutes=60");
            Frame();
            // Moving the first show 61 minutes back passes the 60-minute duration, so the next
            // Frame expires the open offer.
            Player.StarterPack_FirstShownDateTime = DateTime.Now.AddMinutes(-61);
            Frame();

            Assert.Null(Current);
            Assert.False(Shown(HomeUi, "btn_specialOffer"));
            Assert.True(Saved.StarterPack_IsOfferOver);
            // TryShow returning false shows the offer cannot open again once it has ended.
            Assert.False(DialogState_StarterPack.TryShow());
        }

        [Fact]
        public void HomeTimerCountsDownWhileTheDialogIsClosedAndHidesWhenTimeIsOut()
        {
            Boot(player => {
                player.StarterPack_isOfferInProgress    = true;
                // With 120 minutes, 7200 − 3474.5 = 3725.5 seconds remain, which shows as 01:02:05
                // because the half second is dropped.
                player.StarterPack_FirstShownDateTime   = DateTime.Now.AddSeconds(-3474.5);
                player.StarterPack_LastShownDateTime    = DateTime.Now;
            }, "bundle_1_duration_minutes=120");
            Frame();

            Assert.Null(Current);
            Assert.Equal("01:02:05", Text(HomeUi, "txt_specialOfferTimer"));
            Assert.True(Shown(HomeUi, "btn_specialOffer"));

            // Three hours back is past the 120-minute duration, so the next Frame hides the home
            // offer button.
            Player.StarterPack_FirstShownDateTime = DateTime.Now.AddHours(-3);
            Frame();
            Assert.False(Shown(HomeUi, "btn_specialOffer"));
        }

        [Fact]
        public void UnpaidBuyOpensTheFailedNoticeOverTheOfferAndGrantsNothing()
        {
            Boot(ThresholdReached);
            DialogState offer = Current;
            // No paying state was set, so the purchase fails and the failed notice opens on top of
            // the offer.
            Tap("btn_buy");

            Assert.IsType<DialogState_TransactionFailed>(Current);
            Assert.Equal(0, Player.PrimaryCurrency);
            Assert.False(Player.IsPayingUser);
            Tap("btn_ok");
            Assert.Same(offer, Current);
        }

        [Fact]
        public void PaidBuyGrantsTheBundleSavesAndCloses()
        {
            Boot(ThresholdReached);
            BillingStore.SetPayingForTests(true);
            Tap("btn_buy");
            Frame();

            Player saved = Saved;
            Assert.Null(Current);
            Assert.Equal(10000, saved.PrimaryCurrency);
            Assert.Equal(100, saved.SecondaryCurrency);
            Assert.Equal(1, saved.EquippedPadId);
            Assert.Equal(1, saved.PadSkinId);
            Assert.True(saved.StarterPack_IsOfferOver);
            Assert.True(saved.IsPayingUser);
            // The lives end is read after the grant, so it lies up to two hours from now, with a
            // minute of slack below.
            Assert.InRange(saved.UnlimitedLivesEndDateTime, DateTime.Now.AddMinutes(119), DateTime.Now.AddHours(2));
        }

        [Fact]
        public void UnlimitedLivesExtendFromALaterEnd()
        {
            Boot();
            DateTime end = DateTime.Now.AddHours(5);
            Player.UnlimitedLivesEndDateTime = end;
            ((UiController)HomeUi).CurrencyContainerController.EnergyController.AddUnlimitedLivesFor2Hours();

            // Two hours are added to an end already in the future, not to the present time, so 5
            // hours ahead becomes 7.
            Assert.Equal(end.AddHours(2), Player.UnlimitedLivesEndDateTime);
        }

        [Fact]
        public void CloseKeepsTheOfferRunning()
        {
            Boot(ThresholdReached);
            Tap("btn_close");

            Assert.Null(Current);
            Assert.True(DialogState_StarterPack.IsOfferActiveAndDialogClosed);
        }

        [Fact]
        public void TallScreensGetAReferenceHeightOf2220()
        {
            Screen.height = 2160;
            Boot(ThresholdReached);

            Assert.Equal(2220, Child(Current, "canvasScaler").GetComponent<CanvasScaler>().referenceResolution.y);
        }
    }
}
