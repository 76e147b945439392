/*
 * Shows a transaction-failed dialog with a single Ok button that closes it.
 */
using UnityEngine;
using UnityEngine.UI;

using Titan.Ui;
using Titan.Managers;

namespace Titan.DialogStates
{
    public class DialogState_TransactionFailed : DialogState
    {
        private enum DialogAction_TransactionFailed
        {
            Ok
        }

        [SerializeField] private UiButton   btn_ok;

        protected override void Awake()
        {
            base.Awake();
            btn_ok.             BindEvent(UiButtonEventType.OnPointerClick, DialogAction_TransactionFailed.Ok);

        }

        public override void HandleUiEvent(object data)
        {
            if(data is DialogAction_TransactionFailed) {
                switch((DialogAction_TransactionFailed)data) {
                    // The default label shares Ok's block, so any value of the action enum closes
                    // the current dialog.
                    default: 
                    case DialogAction_TransactionFailed.Ok : {
                        GameManager.Instance.CloseCurrentDialog();
                        break;
                    }
                }
            }
        }
    }
}
