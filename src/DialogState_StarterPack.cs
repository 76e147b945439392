/*
 * Runs a time-limited starter pack offer. TryShow decides when to open the dialog, using pad 1's
 * status, billing, a level threshold and a 12-hour cooldown. OnEnterDialogState starts the offer
 * on its first opening, records each showing, and fills in price and discount texts chosen by a
 * remote-config experiment. The static SetTimeLeftString and ValidateOfferTime work out the
 * remaining time from the first-shown time and the remote-config duration, sharing a cached string
 * and second count with the home screen timer; Update calls them every frame and closes the dialog
 * once the offer expires. BuyStarterPackContent grants the contents and ends the offer.
 */
using System;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using Titan;
using Titan.Ui;
using Titan.Match;
using Titan.Match.PadColorScheme;
using Titan.Level;
using Titan.GameStates;
using Titan.Managers;
using Titan.Localization;

namespace Titan.DialogStates
{
    public class DialogState_StarterPack : DialogState
    {
        private enum DialogAction_StarterPack
        {
              Buy
            , Close
        }

        [SerializeField] private CanvasScaler   canvasScaler;
        
        [SerializeField] private UiButton       btn_buy;
        [SerializeField] private UiButton       btn_close;

        [SerializeField] private Text           txt_timeLeft;

        private static string                   cachedTimeString;
        
        [SerializeField] private Text           txt_price;
        [SerializeField] private Text           txt_priceOld;
        [SerializeField] private Text           txt_discount;
        
        [Header("Magnetic pad animation")]
        [SerializeField] private Animator       magneticPadAnimator;
        [SerializeField] private RawImage       magneticPadGlow;
        [SerializeField] private AnimationCurve magneticPadGlowCurve;
        [SerializeField] private float          magneticPadGlowAnimationDuration = 1f;
        private float                           magneticPadGlowNormalizedTime   = 0f;        


        private const int CAN_SHOW_COOLDOWN_HOURS = 12;

        /// <summary>
        /// True while the offer has started and is not over, and either no dialog is open or a
        /// different dialog is current.
        /// </summary>
        public static bool IsOfferActiveAndDialogClosed
        {
            get
            {
                Player player       = PlayerManager.Instance.CurrentPlayer;
                DialogState state   = GameManager.Instance.CurrentDialogState;
                return  !player.StarterPack_IsOfferOver &&
                        player.StarterPack_isOfferInProgress &&
                        (state == null || state.thisDialogStateEnum != DialogStateEnum.DialogState_StarterPack);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            btn_buy.BindEvent(      UiButtonEventType.OnPointerClick,   DialogAction_StarterPack.Buy);
            btn_close.BindEvent(    UiButtonEventType.OnPointerClick,   DialogAction_StarterPack.Close);

            // Height over width. For example, 2340 by 1080 gives about 2.17, which is above 1.8,
            // so the reference height becomes 2220 while the reference width is kept.
            float aspectRatio = (float)Screen.height / Screen.width;
            if (aspectRatio > 1.8f)
            {
                Vector2 reference = canvasScaler.referenceResolution;
                reference.y = 2220;
                canvasScaler.referenceResolution = reference;
            }
        }

        public override void OnEnterDialogState()
        {
            base.OnEnterDialogState();
            // Any experiment_1 value other than "exp_1_b" selects variant A. The same test picks
            // the discount text, the price shown and, in HandleUiEvent, the product purchased.
            bool isRc_A = RemoteConfig.Instance.values.experiment_1 != "exp_1_b";
            txt_discount.font = LocalizationManager.Get(LocalizationFontType.Font_1);
            if (isRc_A)
            {
                txt_discount.text = LocalizationManager.Get("GENERIC_70%_OFF");
            }
            else
            {
                txt_discount.text = LocalizationManager.Get("GENERIC_80%_OFF");
            }
            

            Player player = PlayerManager.Instance.CurrentPlayer;

            // On the first opening only, this starts the offer and fixes FirstShownDateTime, from
            // which all remaining-time maths is counted.
            if (!player.StarterPack_isOfferInProgress)                                      // intro only!
            {
                player.StarterPack_isOfferInProgress    = true;
                player.StarterPack_FirstShownDateTime   = DateTime.Now;
            }

            // Updated on every opening and read by the cooldown in TryShow; it is saved at once
            // together with the start flags.
            player.StarterPack_LastShownDateTime = DateTime.Now;
            GameManager.Instance.SaveGame();

            SetTimeLeftString();
            txt_timeLeft.text = cachedTimeString;
            
            if (isRc_A)
            {
                txt_price.text = IabManager.Instance.GetProductPrice("bundle_1_a");
            }
            else
            {
                txt_price.text = IabManager.Instance.GetProductPrice("bundle_1_b");
            }

            // The old price always comes from the full-price product, whichever variant is active.
            txt_priceOld.text    = IabManager.Instance.GetProductPrice("bundle_1_a_full");
            
            // Each opening restarts the pad animation from its beginning and the glow from curve
            // time 0.
            magneticPadAnimator.Play("MagneticPadRotateIntro", 0, 0);
            magneticPadGlowNormalizedTime = 0f;
        }

        public override void OnExitDialogState()
        {
            base.OnExitDialogState();
        }


        /// <summary>
        /// The whole seconds last formatted by SetTimeLeftString. It is -1 until the first call
        /// and, being static, is shared across instances and the home screen timer.
        /// </summary>
        static int cachedTimeStringSeconds = -1;


        /// <summary>
        /// Returns the cached value, so it is only as current as the last SetTimeLeftString call.
        /// </summary>
        public static int GetTimeLeftInSeconds()
        {
            return cachedTimeStringSeconds;
        }

        private void Update()
        {
            // animate glow alpha
            Color glowColor = magneticPadGlow.color;
            // The curve is evaluated before time advances, so the first frame uses time 0. Time
            // runs from 0 to 1 over the duration and then holds at 1, leaving alpha at the curve's
            // final value; with a duration of 1 at 60 fps it advances about 0.0167 per frame.
            glowColor.a = magneticPadGlowCurve.Evaluate(magneticPadGlowNormalizedTime);
            magneticPadGlow.color = glowColor;
            magneticPadGlowNormalizedTime += Time.deltaTime / magneticPadGlowAnimationDuration;
            if (magneticPadGlowNormalizedTime > 1f)
            {
                magneticPadGlowNormalizedTime = 1f;
            }


            // timer
            if (ValidateOfferTime() == false)
            {
                ((HomeUiController)HomeGameState.Instance.UiController).SetSpecialOfferVisibility(false);
                // Reached when ValidateOfferTime fails because the offer is over, never started or
                // expired; the home screen's special offer has just been hidden.
                GameManager.Instance.CloseCurrentDialog();
            }
            else
            {
                // Refreshed every frame, although SetTimeLeftString rebuilds the string only when
                // the whole second changes.
                SetTimeLeftString();
                txt_timeLeft.text = cachedTimeString;
            }
        }
        

        public override void HandleUiEvent(object data)
        {
            if(data is DialogAction_StarterPack) {
                switch((DialogAction_StarterPack)data) {
                    
                    case DialogAction_StarterPack.Buy: {
                        // When billing is unavailable, Buy does nothing. Otherwise this only
                        // starts the purchase; the contents are granted by BuyStarterPackContent.
                        if (IabManager.Instance.IsBillingAvailable()) {
                            bool isRc_A = RemoteConfig.Instance.values.experiment_1 != "exp_1_b";
                            if (isRc_A)
                            {
                                IabManager.Instance.PurchaseProduct("bundle_1_a");
                            }
                            else
                            {
                                IabManager.Instance.PurchaseProduct("bundle_1_b");
                            }
                            
                        }
                        break;
                    }

                    case DialogAction_StarterPack.Close: {
                        GameManager.Instance.CloseCurrentDialog();
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Remaining seconds are the duration in minutes times 60, minus the seconds since first
        /// shown. The string is rebuilt only when the truncated second differs from the cache, as
        /// zero-padded hours, minutes and seconds; for example, 3725 gives 1, 2 and 5, so
        /// "01:02:05". The home timer text and visibility are pushed on every call, and the timer
        /// is visible only while time left is above 0.
        /// </summary>
        public static void SetTimeLeftString()
        {
            Player  player          = PlayerManager.Instance.CurrentPlayer;
            TimeSpan deltaTime      = (DateTime.Now - player.StarterPack_FirstShownDateTime);
            float   timeLeftInSec   = (RemoteConfig.Instance.values.bundle_1_duration_minutes * 60f) - (float)deltaTime.TotalSeconds;
            // The cast truncates toward zero, so 59.9 seconds becomes 59.
            int     secLeft         = (int)timeLeftInSec;

            HomeUiController HUIC   = (HomeUiController)HomeGameState.Instance.UiController;
            
            if(secLeft != cachedTimeStringSeconds) {
                cachedTimeStringSeconds     = secLeft;

                int hrs                     =  secLeft / 3600;
                int mins                    = (secLeft % 3600) / 60;
                int secs                    =  secLeft % 60;

                StringBuilder displayString = Utility.StringBuilder;
                // The builder is reset to empty before use, dropping any earlier contents.
                displayString.Length        = 0;
                
                if (hrs < 10) {
                    displayString.Append("0");
                }
                displayString.Append(hrs.ToString());
                displayString.Append(":");

                if (mins < 10) {
                    displayString.Append("0");
                }
                displayString.Append(mins.ToString());
                displayString.Append(":");

                if (secs < 10) {
                    displayString.Append("0");
                }
                displayString.Append(secs.ToString());
                
                cachedTimeString            = displayString.ToString();
            }

            HUIC.SetSpecialOfferTimerText(cachedTimeString);
            HUIC.SetSpecialOfferVisibility(timeLeftInSec > 0);
        }
        
        /// <summary>
        /// Ends the offer and records the purchase time, then adds 10000 primary and 100 secondary
        /// currency through the currency container. Pad 1 is bought only while its status is still
        /// ReadyToBuyUsingRealMoney, so an owned pad is not bought again. The skin is equipped, two
        /// hours of unlimited lives are granted, and the game is saved once at the end.
        /// </summary>
        public static void BuyStarterPackContent()
        {
            Player player                       = PlayerManager.Instance.CurrentPlayer;

            player.StarterPack_IsOfferOver      = true;
            player.StarterPack_boughtDateTime   = DateTime.Now;

            CurrencyContainerController CCC     = GameManager.Instance.CurrentGameState.UiController.CurrencyContainerController;
            CCC.AddAnimatedPrimaryCurrency(10000);
            CCC.AddAnimatedSecondaryCurrency(100);
            
            PadColorSchemeStatus padColorSchemeStatus;
            player.GetPadColorSchemeStatus(1, 0, out padColorSchemeStatus);
            if(padColorSchemeStatus == PadColorSchemeStatus.ReadyToBuyUsingRealMoney)
                player.BuyPad(1, 0);
            
            player.EquipPadSkin();

            CCC.EnergyController.AddUnlimitedLivesFor2Hours();
            
            GameManager.Instance.SaveGame();
        }
        
        /// <summary>
        /// Returns false with no side effects when the offer is over or was never started. Once the
        /// minutes since first shown exceed the remote-config duration, it marks the offer over and
        /// saves, so later calls stop at the first check.
        /// </summary>
        public static bool ValidateOfferTime()
        {
            Player player   = PlayerManager.Instance.CurrentPlayer;
            if(player.StarterPack_IsOfferOver || player.StarterPack_isOfferInProgress == false) {
                return false;
            }
            
            TimeSpan offerDuration  = DateTime.Now - player.StarterPack_FirstShownDateTime;
            int offerUptime_min     = RemoteConfig.Instance.values.bundle_1_duration_minutes;
            
            if(offerDuration.TotalMinutes > offerUptime_min) {
                player.StarterPack_IsOfferOver     = true;
                GameManager.Instance.SaveGame();
                return false;
            }
            return true;
        }
        
        public static bool TryShow()
        {
            GameManager GM          = GameManager.Instance;
            Player      player      = PlayerManager.Instance.CurrentPlayer;
            
            PadColorSchemeStatus padColorSchemeStatus;
            player.GetPadColorSchemeStatus(1, 0, out padColorSchemeStatus);
            // Pad 1 must be buyable with real money; in any other status the offer is never shown.
            if(padColorSchemeStatus != PadColorSchemeStatus.ReadyToBuyUsingRealMoney)
                return false;
            
            if(GM.CurrentDialogState == null && IabManager.Instance.IsBillingAvailable() && player.StarterPack_IsOfferOver == false) {

                // The level at the remote-config threshold must be completed before the dialog
                // opens in either branch below.
                bool levelCompleted = player.GetLevelData(RemoteConfig.Instance.values.bundle_1_level_treshold).levelCompleted;
                
                // If the offer has not started yet, the dialog opens only when that level is
                // completed, and the method still returns false.
                if(player.StarterPack_isOfferInProgress == false) {
                    if(levelCompleted) {
                        GameManager.Instance.OpenDialog(DialogStateEnum.DialogState_StarterPack);
                    }
                }
                else if(ValidateOfferTime()) {
                    // The offer is running and still valid: it reopens only if more than
                    // CAN_SHOW_COOLDOWN_HOURS have passed since the last showing and the level is
                    // completed. For example, a showing 13 hours ago allows it, while one 5 hours
                    // ago does not.
                    if(
                           (DateTime.Now - player.StarterPack_LastShownDateTime).TotalHours > CAN_SHOW_COOLDOWN_HOURS
                        && levelCompleted
                    ) {
                        GM.OpenDialog(DialogStateEnum.DialogState_StarterPack);
                    }
                    
                   // Returns true whenever the offer is running and valid, whether or not the
                   // dialog opened in this call.
                   return true; 
                }

            }
            return false;
        }
    }
}
