/*
 * Sells gems through the billing manager. Awake binds the two buttons to actions, a click comes
 * back through HandleUiEvent, and Buy either opens the upsale dialog or buys the default pack at
 * once. The upsale dialog calls back into this one to fill its four texts and to buy either pack.
 * The product ids and gem counts are public constants here, so the billing manager reads the same
 * values when it grants a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

using Titan.Ui;
using Titan.Managers;

namespace Titan.DialogStates
{
    /// <summary>
    /// Gem shop with one gem pack and its upgraded pack. Buying first offers the upsale when it may
    /// show, else buys the default pack.
    /// </summary>
    public class DialogState_GemShop : DialogState
    {
        /// <summary>
        /// Bound as the data of each button; UiButton hands it back unchanged, so HandleUiEvent
        /// tells the buttons apart by these values.
        /// </summary>
        private enum DialogAction_GemShop
        {
              Buy
            , Close
        }

        public const string             PRODUCT_DEFAULT     = "gems_pack_1";
        public const string             PRODUCT_UPGRADED    = "gems_pack_1_upgraded";
        public const int                GEMS_DEFAULT        = 500;
        public const int                GEMS_UPGRADED       = 1200;

        [SerializeField] private UiButton   btn_buy;
        [SerializeField] private UiButton   btn_close;

        protected override void Awake()
        {
            base.Awake();
            btn_buy.            BindEvent(UiButtonEventType.OnPointerClick, DialogAction_GemShop.Buy);
            btn_close.          BindEvent(UiButtonEventType.OnPointerClick, DialogAction_GemShop.Close);
        }

        public override void HandleUiEvent(object data)
        {
            // Data of any other type is ignored, so a click bound by some other dialog has no
            // effect here.
            if(data is DialogAction_GemShop) {
                switch((DialogAction_GemShop)data) {

                    case DialogAction_GemShop.Buy: {
                        // Opening the upsale pushes it onto the dialog stack above the shop, so
                        // the shop stays open under it and is current again once the upsale
                        // closes.
                        if (DialogState_UpsaleOffer.TryShow(this))
                            GameManager.Instance.OpenDialog(DialogStateEnum.DialogState_UpsaleOffer);
                        else
                            HandleDefaultUpsaleOffer();
                        break;
                    }

                    case DialogAction_GemShop.Close: {
                        // Closes whatever dialog is on top of the stack, which is the shop when
                        // its own button was clicked, since UiButton sends clicks to the current
                        // dialog.
                        GameManager.Instance.CloseCurrentDialog();
                        break;
                    }
                }
            }
        }

        public void SetValueAndPriceTextForUpsaleOffer(Text valueUpsale, Text priceUpsale, Text priceDefault, Text valueDefault)
        {
            valueUpsale.text    = GEMS_UPGRADED.ToString();
            // Prices are the store's display strings, shown as given; the gem counts come from the
            // constants above.
            priceUpsale.text    = IabManager.Instance.GetProductPrice(PRODUCT_UPGRADED);
            priceDefault.text   = IabManager.Instance.GetProductPrice(PRODUCT_DEFAULT);
            valueDefault.text   = GEMS_DEFAULT.ToString();
        }

        public void HandleUpgradedUpsaleOfferOption()
        {
            IabManager.Instance.PurchaseProduct(PRODUCT_UPGRADED);
        }

        public void HandleDefaultUpsaleOffer()
        {
            IabManager.Instance.PurchaseProduct(PRODUCT_DEFAULT);
        }
    }
}
