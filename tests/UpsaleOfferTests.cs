/*
 * Tests the upsale offer that the gem shop's buy button opens. It covers the two packs and their
 * prices, the 15-minute countdown window stamped on the player, when the offer is held back, and
 * how closing and buying lead back to the shop. OpenShop seeds the window start and the paying
 * flag before opening the shop. Most tests then tap buy and step a Frame before reading the
 * countdown or the current dialog.
 */
using System;
using System.Threading;

using Services;
using Xunit;

using Titan.DialogStates;

namespace Titan.Tests
{
    public class UpsaleOfferTests : GameTest
    {
        private static DialogState OpenShop(double windowStartedMinutesAgo = double.NaN, bool paying = false)
        {
            // NaN leaves the stored window start untouched. Any other value is written as
            // DateTime.ToBinary, the form the player field holds.
            if (!double.IsNaN(windowStartedMinutesAgo))
                Player.LastUpsaleOfferShownDateTime = DateTime.Now.AddMinutes(-windowStartedMinutesAgo).ToBinary();
            Player.IsPayingUser = paying;
            return Open(DialogStateEnum.DialogState_GemShop);
        }

        [Fact]
        public void BuyOpensTheUpsellWithBothPacksAndA15MinuteCountdown()
        {
            Boot();
            OpenShop();
            Tap("btn_buy");
            DialogState offer = Current;
            Frame();

            Assert.IsType<DialogState_UpsaleOffer>(offer);
            Assert.Equal("1200", Text(offer, "txt_value_upsaleCurrency"));
            Assert.Equal("$2.99", Text(offer, "txt_price_upsale"));
            Assert.Equal("500", Text(offer, "txt_value_default"));
            Assert.Equal("$1.99", Text(offer, "txt_price_default"));
            Assert.Equal("15:00", Text(offer, "txt_timeLeft"));
            // Opening with no earlier window stamps a new start within a few seconds of now.
            Assert.InRange(DateTime.Now - DateTime.FromBinary(Player.LastUpsaleOfferShownDateTime), TimeSpan.Zero, TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void AWindowStartedLessThan15MinutesAgoContinuesItsCountdown()
        {
            Boot();
            OpenShop(5);
            Tap("btn_buy");
            Frame();

            // A window begun 5 minutes ago leaves 15 − 5 = 10 minutes.
            Assert.Equal("10:00", Text(Current, "txt_timeLeft"));
        }

        /// <summary>
        /// At 15.5 minutes the window is over but 24 hours have not passed, so the offer is held
        /// back. At 24 hours and half a minute a new window opens. A paying user is held back even
        /// inside a running window.
        /// </summary>
        [Theory]
        [InlineData(15.5, false, false)]
        [InlineData(24 * 60 + 0.5, false, true)]
        [InlineData(5, true, false)]
        public void UpsellIsHeldBackFrom15MinutesTo24HoursAndForPayingUsers(double windowStartedMinutesAgo, bool paying, bool opens)
        {
            Boot();
            OpenShop(windowStartedMinutesAgo, paying);
            Tap("btn_buy");
            Frame();

            // Held back, the buy button buys the default pack: unpaid, the notice opens.
            Assert.IsType(opens ? typeof(DialogState_UpsaleOffer) : typeof(DialogState_TransactionFailed), Current);
        }

        [Fact]
        public void UpsellClosesBackToTheShopWhenItsWindowEnds()
        {
            Boot();
            // 15 − 0.2 / 60 minutes is 14 minutes 59.8 seconds, so the offer is still open after
            // the first Frame with about 0.2 seconds left. The 300 ms sleep then runs the window
            // out before the next Frame.
            DialogState shop = OpenShop(15 - 0.2 / 60);
            Tap("btn_buy");
            Frame();
            Assert.IsType<DialogState_UpsaleOffer>(Current);

            Thread.Sleep(300);
            Frame();
            Assert.Same(shop, Current);
        }

        [Theory]
        [InlineData("btn_upsaleOffer", 1200)]
        [InlineData("btn_defaultOffer", 500)]
        public void EachPackIsAskedOfBillingAndGrantedOnlyWhenPaid(string button, int gems)
        {
            Boot();
            DialogState shop = OpenShop();
            Tap("btn_buy");
            Tap(button);
            Assert.IsType<DialogState_TransactionFailed>(Current);
            // After the notice closes the upsale is current again, so the same button can be
            // tapped once paying.
            Tap("btn_ok");

            BillingStore.SetPayingForTests(true);
            Tap(button);
            Frame();

            // Gems are granted as secondary currency and saved, and a paid pack returns to the
            // shop.
            Assert.Equal(gems, Saved.SecondaryCurrency);
            Assert.True(Saved.IsPayingUser);
            Assert.Same(shop, Current);
        }

        [Fact]
        public void CloseReturnsToTheShopWhoseCloseClosesIt()
        {
            Boot();
            DialogState shop = OpenShop();
            Tap("btn_buy");
            Tap("btn_close");
            Assert.Same(shop, Current);

            Tap("btn_close");
            Assert.Null(Current);
        }
    }
}
