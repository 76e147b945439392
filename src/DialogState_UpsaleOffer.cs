/*
 * Shows an upsale offer that stays open for 15 minutes and then waits until 24 hours after its
 * start before it can appear again. TryShow stores the gem shop dialog in a static field and
 * returns whether the offer may open. OnEnterDialogState fills the texts through that gem shop and
 * loads or restarts the saved window start, and UpdateDialogState counts down each frame, closing
 * when time runs out or the player becomes a paying user. Clicks are passed to the gem shop, so a
 * successful TryShow must come before entry, since gemShop is assigned only there.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Titan.Ui;
using Titan.Managers;

namespace Titan.DialogStates
{
    public class DialogState_UpsaleOffer : DialogState
    {
        private enum DialogAction_UpsaleOffer
        {
              Close
            , DefaultOffer
            , UpsaleOffer
        }

        [SerializeField] private UiButton   btn_close;

        [SerializeField] private UiButton   btn_defaultOffer;
        [SerializeField] private UiButton   btn_upsaleOffer;

        [SerializeField] private Text       txt_value_upsaleCurrency;
        [SerializeField] private Text       txt_price_upsale;
        [SerializeField] private Text       txt_value_default;
        [SerializeField] private Text       txt_price_default;
        [SerializeField] private Text       txt_timeLeft;
        
        /// <summary>
        /// The offer is open for 15 minutes from the start of a window, and a new window can start
        /// once 24 hours have passed.
        /// </summary>
        private const int offerUptime_min = 15;
        private const int offerDowntime_hrs = 24;
        
        /// <summary>
        /// Start of the current window, loaded in OnEnterDialogState from the player's
        /// binary-encoded date.
        /// </summary>
        private DateTime DTlastUpsaleShown = DateTime.MinValue;
        private static DialogState_GemShop gemShop = null;
        
        protected override void Awake()
        {
            base.Awake();
            
            btn_close.                      BindEvent(UiButtonEventType.OnPointerClick, DialogAction_UpsaleOffer.Close);
            btn_defaultOffer.               BindEvent(UiButtonEventType.OnPointerClick, DialogAction_UpsaleOffer.DefaultOffer);
            btn_upsaleOffer.                BindEvent(UiButtonEventType.OnPointerClick, DialogAction_UpsaleOffer.UpsaleOffer);
        }

        public override void OnEnterDialogState()
        {
            base.OnEnterDialogState();
            
            gemShop.SetValueAndPriceTextForUpsaleOffer(txt_value_upsaleCurrency, txt_price_upsale, txt_price_default, txt_value_default);
            
            DateTime now                                    = DateTime.Now;
            // A stored 0 decodes to tick 0, so minsSinceShown is far above 1440 and a new window
            // starts now.
            DTlastUpsaleShown                               = DateTime.FromBinary(PlayerManager.Instance.CurrentPlayer.LastUpsaleOfferShownDateTime);
            long minsSinceShown                             = (long)(now - DTlastUpsaleShown).TotalMinutes;
            
            // Starts a new showing window once 24 hours have passed. Otherwise the
            // saved time is kept, so the 15-minute countdown continues instead of restarting.
            if(minsSinceShown >= offerDowntime_hrs * 60) {
                DTlastUpsaleShown                           = now;
                PlayerManager.Instance.CurrentPlayer.LastUpsaleOfferShownDateTime = DTlastUpsaleShown.ToBinary();
            }
        }

        /// <summary>
        /// Checked every frame: the dialog closes once SetTimeLeft reports expiry or the player is
        /// a paying user.
        /// </summary>
        public override void UpdateDialogState()
        {
            base.UpdateDialogState();
            if(SetTimeLeft() == false || PlayerManager.Instance.CurrentPlayer.IsPayingUser) {
                GameManager.Instance.CloseCurrentDialog();
            }
        }

        public override void HandleUiEvent(object data)
        {
            if(data is DialogAction_UpsaleOffer) {
                switch((DialogAction_UpsaleOffer)data) {
                    
                    case DialogAction_UpsaleOffer.UpsaleOffer: {
                        gemShop.HandleUpgradedUpsaleOfferOption();
                        break;
                    }

                    case DialogAction_UpsaleOffer.DefaultOffer: {
                        gemShop.HandleDefaultUpsaleOffer();
                        break;
                    }

                    case DialogAction_UpsaleOffer.Close: {
                        GameManager.Instance.CloseCurrentDialog();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Remaining time is 900 seconds minus the seconds since the window started; for example,
        /// 300 elapsed leaves 600. Past 900 it returns false and leaves the text unchanged, and
        /// otherwise the text is assigned only when the formatted string changes.
        /// </summary>
        private bool SetTimeLeft()
        {
            DateTime now    = DateTime.Now;
            float diffTime  = (float)(now - DTlastUpsaleShown).TotalSeconds;
            if(diffTime > offerUptime_min * 60)
                return false;
            diffTime        = (offerUptime_min * 60) - diffTime;

            string timeLeft = Utility.GetTimeString(diffTime);
            if(txt_timeLeft.text != timeLeft)
                txt_timeLeft.text = timeLeft;
            return true;
        }

        public static bool TryShow(DialogState_GemShop gemShop)
        {
            DateTime now = DateTime.Now;
            if(PlayerManager.Instance.CurrentPlayer.LastUpsaleOfferShownDateTime != 0) {
                DateTime DTlastUpsaleShown  = DateTime.FromBinary(PlayerManager.Instance.CurrentPlayer.LastUpsaleOfferShownDateTime);
                long minsSinceShown         = (long)(now - DTlastUpsaleShown).TotalMinutes;
                // Held back from 15 minutes up to 24 hours after the window start. At 10 minutes
                // the offer can reopen and the countdown carries on; at 100 minutes it cannot; at
                // 1500 minutes it can, and OnEnterDialogState starts a new window.
                bool isHeldBack             = (minsSinceShown >= offerUptime_min && minsSinceShown < offerDowntime_hrs * 60);
                // Paying users are refused only when a time is stored; a stored 0 skips this whole
                // check.
                if(PlayerManager.Instance.CurrentPlayer.IsPayingUser || isHeldBack) {
                    return false;
                }
            }
            // Assigned on every success, so OnEnterDialogState and the click handlers use the gem
            // shop passed in the most recent successful call.
            DialogState_UpsaleOffer.gemShop = gemShop;
            return true;
        }
    }
}
