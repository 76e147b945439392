namespace Titan.DialogStates
{
    /// <summary>
    /// One member per dialog class, named exactly as the class.
    /// </summary>
    public enum DialogStateEnum
    {
          DialogState_Settings
        , DialogState_StarterPack
        , DialogState_TransactionFailed
        , DialogState_UpdateAvailable
        , DialogState_UpsaleOffer
        , DialogState_GemShop
    }
}
