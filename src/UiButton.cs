/*
 * Stores one data object per event type, set by BindEvent. On a click it forwards the click's data
 * to whichever dialog is on top of GameManager's stack, which is not necessarily the dialog that
 * owns the button.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using Titan.Managers;

namespace Titan.Ui
{
    /// <summary>
    /// Hands the data bound to an event to the current dialog's HandleUiEvent.
    /// </summary>
    public class UiButton : MonoBehaviour, IPointerClickHandler
    {
        private readonly Dictionary<UiButtonEventType, object> boundData = new Dictionary<UiButtonEventType, object>();

        public void BindEvent(UiButtonEventType type, object data)
        {
            // Binding the same event again replaces the earlier data.
            boundData[type] = data;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A button with nothing bound to click does nothing.
            if (boundData.TryGetValue(UiButtonEventType.OnPointerClick, out object data)) {
                GameManager.Instance.CurrentDialogState.HandleUiEvent(data);
            }
        }
    }
}
