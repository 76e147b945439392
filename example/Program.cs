// The host, playing Unity's part: boots the game on the platform named by the first argument
// ("release" as the second makes a release build), then reads one command a line:
// open <dialog>, tap <button>, wait <seconds>, show.
using System;
using System.Threading;

using UnityEngine;
using UnityEngine.UI;

using Titan.DialogStates;
using Titan.Managers;

Application.platform    = Enum.Parse<RuntimePlatform>(args.Length > 0 ? args[0] : "Android");
Debug.isDebugBuild      = !(args.Length > 1 && args[1] == "release");
new GameObject("GameManager").AddComponent<GameManager>();

string line;
while ((line = Console.ReadLine()) != null) {
    string[] words  = line.Trim().Split(' ', 2);
    string argument = words.Length > 1 ? words[1].Trim() : "";
    try {
        switch (words[0]) {
            case "":
                break;
            case "open":
                GameManager.Instance.OpenDialog(Enum.Parse<DialogStateEnum>(argument));
                break;
            case "tap":
                DialogState dialog = GameManager.Instance.CurrentDialogState;
                if (dialog == null || !Engine.Tap(dialog, argument))
                    Console.WriteLine("no button " + argument + " on screen");
                break;
            case "wait":
                Wait(float.Parse(argument));
                break;
            case "show":
                foreach (GameObject root in Engine.RootObjects)
                    Show(root.transform, "");
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    } catch (Exception e) when (e is ArgumentException || e is FormatException) {
        Console.WriteLine(e.Message);
    }
}

// Frames of about 30 per second, for that long in real time.
static void Wait(float seconds)
{
    var clock       = System.Diagnostics.Stopwatch.StartNew();
    double last     = 0;
    while (clock.Elapsed.TotalSeconds < seconds) {
        Thread.Sleep(33);
        double now  = clock.Elapsed.TotalSeconds;
        Engine.Step((float)(now - last));
        last        = now;
    }
}

static void Show(Transform transform, string indent)
{
    if (!transform.gameObject.activeSelf)
        return;
    string text = transform.gameObject.GetComponent<Text>()?.text;
    Console.WriteLine(indent + transform.gameObject.name + (string.IsNullOrEmpty(text) ? "" : ": " + text.Replace("\n", " | ")));
    for (int i = 0; i < transform.childCount; i++)
        Show(transform.GetChild(i), indent + "  ");
}
