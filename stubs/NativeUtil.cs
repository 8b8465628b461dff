// Stand-in for the game's native Android plugin (NativeUtil): there is no device here. Dialogs,
// toasts, the clipboard and posts are written to standard output; a dialog stays open until one of
// its buttons is pressed, which sends that button's callback to the named object, as the plugin's
// UnitySendMessage does. Posted images are saved as PNG files.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class NativeUtil
{
    internal class Dialog
    {
        public string[] callbacks;
        public string objectName;
    }

    internal static readonly Stack<Dialog> dialogs = new Stack<Dialog>();
    internal static bool networkAvailable = true;

    internal static string Clipboard { get; private set; }

    public static bool IsNetworkAvaiable()
    {
        return networkAvailable;
    }

    public static void ShowDialog(string title, string message)
    {
        Show(title, message, new[] { "OK" }, new string[] { null }, null);
    }

    public static void ShowDialog(string title, string message, string button, string callback, string objectName)
    {
        Show(title, message, new[] { button }, new[] { callback }, objectName);
    }

    public static void ShowDialog(string title, string message, string button1, string button2, string callback1, string callback2, string objectName)
    {
        Show(title, message, new[] { button1, button2 }, new[] { callback1, callback2 }, objectName);
    }

    public static void ShowDialog(string title, string message, string button1, string button2, string button3,
        string callback1, string callback2, string callback3, string objectName)
    {
        Show(title, message, new[] { button1, button2, button3 }, new[] { callback1, callback2, callback3 }, objectName);
    }

    static void Show(string title, string message, string[] buttons, string[] callbacks, string objectName)
    {
        Debug.Log("[Dialog] " + title + "\n" + message);
        for (int i = 0; i < buttons.Length; i++)
            Debug.Log("  " + (i + 1) + ") " + buttons[i]);
        dialogs.Push(new Dialog { callbacks = callbacks, objectName = objectName });
    }

    /// <summary>Presses the Nth button (from 1) of the open dialog and closes it.</summary>
    public static void PressButton(int number)
    {
        if (dialogs.Count == 0 || number < 1 || number > dialogs.Peek().callbacks.Length)
        {
            Debug.Log("[Dialog] No such button.");
            return;
        }
        Dialog dialog = dialogs.Pop();
        string callback = dialog.callbacks[number - 1];
        GameObject target = dialog.objectName == null ? null : GameObject.Find(dialog.objectName);
        if (callback != null && target != null)
            target.SendMessage(callback);
    }

    public static void ToastMessage(string message, int duration)
    {
        Debug.Log("[Toast] " + message);
    }

    public static void CopyToCLipboard(string text)
    {
        Clipboard = text;
        Debug.Log("[Clipboard] " + text);
    }

    public static void FBPostImage(string message, string base64Image, string link, string caption)
    {
        Post("Facebook", message, base64Image);
    }

    public static void TWPostImage(string message, string base64Image, string link)
    {
        Post("Twitter", message, base64Image);
    }

    static void Post(string network, string message, string base64Image)
    {
        Debug.Log("[" + network + "] " + message);
        if (string.IsNullOrEmpty(base64Image))
            return;
        string path = Path.Combine(Path.GetTempPath(), network.ToLowerInvariant() + "-post-" + DateTime.Now.Ticks + ".png");
        File.WriteAllBytes(path, Convert.FromBase64String(base64Image));
        Debug.Log("[" + network + "] image: " + path);
    }
}
