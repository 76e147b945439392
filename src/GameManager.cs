/*
 * Boots the game and keeps the dialog stack. Awake loads the player, fetches remote config and
 * starts billing before the home state is entered. Update drives the game state and only the top
 * dialog each frame. OpenDialog builds each dialog type once by reflection and keeps it for later
 * openings; CloseCurrentDialog hides only the top one.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Titan.DialogStates;
using Titan.GameStates;

namespace Titan.Managers
{
    /// <summary>
    /// The boot scene's one object. Dialogs open over each other; the top one is current.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance { get; private set; }

        public GameState CurrentGameState { get; private set; }

        private readonly Stack<DialogState>                         dialogStack = new Stack<DialogState>();
        private readonly Dictionary<DialogStateEnum, DialogState>   dialogs     = new Dictionary<DialogStateEnum, DialogState>();

        /// <summary>
        /// Null when the stack is empty.
        /// </summary>
        public DialogState CurrentDialogState => dialogStack.Count > 0 ? dialogStack.Peek() : null;

        private void Awake()
        {
            // Set before the steps below, so any of them, and the home state entered last, can
            // already reach GameManager.Instance.
            Instance = this;
            PlayerManager.Instance.LoadGame();
            RemoteConfig.Instance.Fetch();
            IabManager.Instance.Initialize();

            // AddComponent runs the state's Awake, which sets HomeGameState.Instance, before
            // OnEnterGameState is called.
            CurrentGameState = new GameObject("HomeGameState").AddComponent<HomeGameState>();
            CurrentGameState.OnEnterGameState();
        }

        private void Update()
        {
            CurrentGameState.UpdateGameState();
            CurrentDialogState?.UpdateDialogState();
        }

        /// <summary>
        /// The first opening creates the dialog; later openings reuse it, so Awake runs once.
        /// </summary>
        public void OpenDialog(DialogStateEnum dialogStateEnum)
        {
            if (!dialogs.TryGetValue(dialogStateEnum, out DialogState dialog)) {
                // Finds the class by the enum member's name, e.g. DialogState_GemShop becomes
                // Titan.DialogStates.DialogState_GemShop; this is why each member must match its
                // class name.
                Type type                   = Type.GetType(typeof(DialogState).Namespace + "." + dialogStateEnum);
                dialog                      = (DialogState)new GameObject(dialogStateEnum.ToString()).AddComponent(type);
                dialog.thisDialogStateEnum  = dialogStateEnum;
                dialogs[dialogStateEnum]    = dialog;
            }
            dialog.gameObject.SetActive(true);
            // Pushes even when the dialog is already on the stack, so opening it twice takes two
            // closes.
            dialogStack.Push(dialog);
            dialog.OnEnterDialogState();
        }

        public void CloseCurrentDialog()
        {
            // Stack.Pop throws InvalidOperationException when no dialog is open.
            DialogState dialog = dialogStack.Pop();
            dialog.OnExitDialogState();
            dialog.gameObject.SetActive(false);
        }

        public void SaveGame()
        {
            PlayerManager.Instance.SaveGame();
        }
    }
}
