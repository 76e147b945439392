using UnityEngine;

using Titan.Ui;
using Titan.DialogStates;

namespace Titan.GameStates
{
    /// <summary>
    /// The home screen. On entering it offers the update prompt, then the starter pack; each frame
    /// it runs the home-screen offer timer while the offer dialog is closed.
    /// </summary>
    public class HomeGameState : GameState
    {
        public static HomeGameState Instance { get; private set; }

        [SerializeField] private HomeUiController   homeUiController;

        public override UiController UiController => homeUiController;

        private void Awake()
        {
            Instance = this;
        }

        public override void OnEnterGameState()
        {
            if (DialogState_UpdateAvailable.allowedToShow)
                DialogState_UpdateAvailable.TryShow();
            DialogState_StarterPack.TryShow();
        }

        public override void UpdateGameState()
        {
            if (DialogState_StarterPack.IsOfferActiveAndDialogClosed)
                DialogState_StarterPack.SetTimeLeftString();
        }
    }
}
