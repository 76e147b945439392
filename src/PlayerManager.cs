using System.IO;

using UnityEngine;

using Titan.DialogStates;

namespace Titan.Managers
{
    /// <summary>
    /// Loads and saves the current player as JSON in Application.persistentDataPath.
    /// </summary>
    public class PlayerManager
    {
        public static readonly PlayerManager Instance = new PlayerManager();

        private const string SAVE_FILE = "player.json";

        public Player CurrentPlayer { get; private set; }

        private static string SavePath => Path.Combine(Application.persistentDataPath, SAVE_FILE);

        /// <summary>
        /// A missing save gives a new player.
        /// </summary>
        public void LoadGame()
        {
            CurrentPlayer = File.Exists(SavePath) ? JsonUtility.FromJson<Player>(File.ReadAllText(SavePath)) : new Player();
        }

        public void SaveGame()
        {
            File.WriteAllText(SavePath, JsonUtility.ToJson(CurrentPlayer));
        }

        /// <summary>
        /// On success, an open Settings dialog shows the connected texts.
        /// </summary>
        public void GooglePlaySignIn(bool silent)
        {
            if (GooglePlayManager.Instance.SignIn(silent) && GameManager.Instance.CurrentDialogState is DialogState_Settings settings)
                settings.SetGoogleConnectedText();
        }
    }
}
