/*
 * Base for game screens, entered once and then updated each frame by GameManager; UiController
 * gives access to the screen's currency display.
 */
using UnityEngine;

using Titan.Ui;

namespace Titan.GameStates
{
    public abstract class GameState : MonoBehaviour
    {
        public abstract UiController UiController { get; }

        public virtual void OnEnterGameState() { }

        public virtual void UpdateGameState() { }
    }
}
