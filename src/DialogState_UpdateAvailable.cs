/*
 * Offers an app update. TryShow compares the remote-config latest Google Play version with the
 * running app version and opens this dialog when they differ. The Update button opens the store
 * page and then closes the dialog; Close just closes it.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Titan.Ui;
using Titan.Managers;

namespace Titan.DialogStates
{
    public class DialogState_UpdateAvailable : DialogState
    {
        private enum DialogAction_UpdateAvailable
        {
              Update
            , Close
        }

        /// <summary>
        /// Set to false by TryShow whenever the remote version is non-empty, whether or not the
        /// dialog opens; this class never reads it.
        /// </summary>
        public static bool allowedToShow = true;

        [SerializeField] private UiButton btn_update;
        [SerializeField] private UiButton btn_close;

        /// <summary>
        /// Set on each entry to the dialog; this class never reads it.
        /// </summary>
        public static DateTime lastShownDateTime;
        
        protected override void Awake()
        {
            base.Awake();
            btn_update.BindEvent(UiButtonEventType.OnPointerClick, DialogAction_UpdateAvailable.Update);
            btn_close.BindEvent(UiButtonEventType.OnPointerClick, DialogAction_UpdateAvailable.Close);
        }

        public override void OnEnterDialogState()
        {
            base.OnEnterDialogState();

            lastShownDateTime = DateTime.Now;
        }
        
        public override void HandleUiEvent(object data)
        {
            if(data is DialogAction_UpdateAvailable) {
                switch((DialogAction_UpdateAvailable)data) {
                    case DialogAction_UpdateAvailable.Update: {
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.bricklab");
                        GameManager.Instance.CloseCurrentDialog();
                        break;
                    }

                    case DialogAction_UpdateAvailable.Close: {
                        GameManager.Instance.CloseCurrentDialog();
                        break;
                    }
                }
            }
        }

        public static bool TryShow()
        {
            // An empty remote value skips the check. The comparison is plain string inequality, so
            // any difference opens the dialog, not only a newer version.
            if(RemoteConfig.Instance.values.latest_google_play_version.Length > 0) {
                allowedToShow = false;
                if (RemoteConfig.Instance.values.latest_google_play_version != Application.version) {
                    GameManager.Instance.OpenDialog(DialogStateEnum.DialogState_UpdateAvailable);
                    return true;
                }
            }
            return false;
        }
    }
}
