/*
 * Wraps the billing store for the rest of the game. Callers buy by product id. Each paid or
 * restored product goes through GrantProduct, which marks the player as paying, applies the
 * product's content and saves.
 */
using Services;

using Titan.DialogStates;

namespace Titan.Managers
{
    /// <summary>
    /// In-app billing. A failed or unpaid purchase opens the failed-purchase notice; a paid one is
    /// granted and saved.
    /// </summary>
    public class IabManager
    {
        public static readonly IabManager Instance = new IabManager();

        public void Initialize()
        {
            BillingStore.Initialize();
        }

        public bool IsBillingAvailable()
        {
            return BillingStore.IsAvailable;
        }

        public string GetProductPrice(string productId)
        {
            return BillingStore.GetPrice(productId);
        }

        public void PurchaseProduct(string productId)
        {
            // Purchase answers whether the product was paid. On false nothing is granted and the
            // failed notice opens over the current dialogs.
            if (BillingStore.Purchase(productId))
                GrantProduct(productId);
            else
                GameManager.Instance.OpenDialog(DialogStateEnum.DialogState_TransactionFailed);
        }

        /// <summary>
        /// Grants every product the store says the player owns.
        /// </summary>
        public void RestorePurchases()
        {
            // Every product the store reports is granted again on each restore, with one save per
            // product.
            foreach (string productId in BillingStore.OwnedProducts)
                GrantProduct(productId);
        }

        private void GrantProduct(string productId)
        {
            // Set for any product id, including ids the switch does not know; those get no content
            // but the save still happens.
            PlayerManager.Instance.CurrentPlayer.IsPayingUser = true;
            switch (productId) {
                case "bundle_1_a":
                case "bundle_1_b":
                    DialogState_StarterPack.BuyStarterPackContent();
                    break;
                case DialogState_GemShop.PRODUCT_DEFAULT:
                    // Reaches the currency display through the current game state's UiController,
                    // so granting gems needs a game state whose controller has one.
                    GameManager.Instance.CurrentGameState.UiController.CurrencyContainerController.AddAnimatedSecondaryCurrency(DialogState_GemShop.GEMS_DEFAULT);
                    break;
                case DialogState_GemShop.PRODUCT_UPGRADED:
                    GameManager.Instance.CurrentGameState.UiController.CurrencyContainerController.AddAnimatedSecondaryCurrency(DialogState_GemShop.GEMS_UPGRADED);
                    break;
            }
            GameManager.Instance.SaveGame();
        }
    }
}
