/*
 * Gives each test a fresh game. The constructor resets engine and service state and sends the data
 * path, the remote config and the console into a private temp folder. Boot writes the config and
 * an optional save there before creating the GameManager. Dispose restores the console and removes
 * the folder. The protected helpers read the running game's singletons and find objects by name,
 * so tests can tap and inspect dialogs.
 */
using System;
using System.IO;

using Facebook.Unity;
using Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using Titan.DialogStates;
using Titan.Level;
using Titan.GameStates;
using Titan.Managers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Titan.Tests
{
    /// <summary>
    /// A fresh world for each test: the game boots as the example boots it, in a folder of its own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string         folder  = Directory.CreateTempSubdirectory().FullName;
        private readonly TextWriter     console = Console.Out;
        protected readonly StringWriter output  = new StringWriter();

        protected GameTest()
        {
            Engine.Reset();
            Application.persistentDataPath = folder;
            BillingStore.ResetForTests();
            PlayGames.SignOutForTests();
            FB.LogOut();
            // allowedToShow is static, so without this reset a prompt shown or suppressed in one
            // test would carry into the next.
            DialogState_UpdateAvailable.allowedToShow = true;
            // Boot writes the served config to the path this variable names, which is how config
            // lines reach the game.
            Environment.SetEnvironmentVariable("REMOTE_CONFIG", Path.Combine(folder, "config.txt"));
            Console.SetOut(output);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            Directory.Delete(folder, true);
        }

        protected static Player Player => PlayerManager.Instance.CurrentPlayer;
        protected static DialogState Current => GameManager.Instance.CurrentDialogState;
        protected static Component HomeUi => HomeGameState.Instance.UiController;
        /// <summary>
        /// Reads player.json from disk, so assertions on Saved check what was persisted rather than
        /// the in-memory player.
        /// </summary>
        protected Player Saved => JsonUtility.FromJson<Player>(File.ReadAllText(Path.Combine(folder, "player.json")));

        /// <summary>Writes the save and the served config, then starts the game.</summary>
        protected void Boot(Action<Player> save = null, params string[] config)
        {
            // The config file is written even when no lines are given, which leaves an empty file.
            File.WriteAllLines(Path.Combine(folder, "config.txt"), config);
            if (save != null) {
                Player player = new Player();
                save(player);
                File.WriteAllText(Path.Combine(folder, "player.json"), JsonUtility.ToJson(player));
            }
            // Adding the GameManager component starts the game at once. Tests assert on Current
            // right after Boot, so the save and the config must already be on disk.
            new GameObject("GameManager").AddComponent<GameManager>();
        }

        /// <summary>Completes levels 1 to 3, the default starter pack threshold.</summary>
        protected static void ThresholdReached(Player player)
        {
            // Appends three completed entries after whatever the save already holds, so Levels[0]
            // to Levels[2] stand for levels 1 to 3. The loop variable is never stored.
            for (int level = 1; level <= 3; level++)
                player.Levels.Add(new LevelData { levelCompleted = true });
        }

        protected static DialogState Open(DialogStateEnum dialog)
        {
            GameManager.Instance.OpenDialog(dialog);
            return Current;
        }

        /// <summary>
        /// Fails with the button name as the message when Engine.Tap returns false.
        /// </summary>
        protected static void Tap(string button) => Assert.True(Engine.Tap(Current, button), button);
        protected static void Frame() => Engine.Step(0.02f);
        protected static GameObject Child(Component owner, string name) => Engine.Find(owner.transform, name);
        /// <summary>
        /// activeInHierarchy is false when any parent is inactive, not only when the object itself
        /// is.
        /// </summary>
        protected static bool Shown(Component owner, string name) => Child(owner, name).activeInHierarchy;
        protected static string Text(Component owner, string name) => Child(owner, name).GetComponent<Text>().text;
        protected static string Label(Component owner, string name) => Text(Child(owner, name).transform, "text");
    }
}
