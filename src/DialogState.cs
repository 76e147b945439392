using UnityEngine;

namespace Titan.DialogStates
{
    /// <summary>
    /// Base of every dialog. Awake runs once per instance; OnEnterDialogState at each opening.
    /// </summary>
    public abstract class DialogState : MonoBehaviour
    {
        public DialogStateEnum thisDialogStateEnum;

        protected virtual void Awake() { }

        public virtual void OnEnterDialogState() { }

        public virtual void OnExitDialogState() { }

        public virtual void UpdateDialogState() { }

        public abstract void HandleUiEvent(object data);
    }
}
