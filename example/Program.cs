/*
 * Drives the player from standard input: Engine.Start builds the scene with Scene.Build and runs
 * the first frame, then each line is one command carried out at once. After every line, known or
 * not, one more frame runs, so scripts see the command's effects in their Start, Update and
 * coroutines. Input ends at the end of the stream or at "quit", and PlayerPrefs are saved after
 * that.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the host's part of a Unity player: loads the scene, runs the frames, and passes on the
/// user's actions, one a line on standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.Start(Scene.Build);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Splits the line into the command and everything after it: "send Player Jump" gives
            // "send" and "Player Jump".
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 1 ? words[1] : string.Empty;
            switch (words.Length > 0 ? words[0] : string.Empty)
            {
                case "tap":
                    GameObject control = GameObject.Find(rest);
                    if (control != null && control.GetComponent<dfControl>() != null)
                        control.GetComponent<dfControl>().Tap();
                    else
                        Console.WriteLine("No control named " + rest);
                    break;
                case "press":
                    NativeUtil.PressButton(int.Parse(rest));
                    break;
                case "send":
                    string[] target = rest.Split(' ');
                    GameObject go = GameObject.Find(target[0]);
                    // This needs both a found object and exactly one method name, so "send Player"
                    // or "send Player A B" falls through to the message even when Player exists.
                    if (go != null && target.Length == 2)
                        go.SendMessage(target[1]);
                    else
                        Console.WriteLine("No object named " + target[0]);
                    break;
                case "pause":
                    Engine.SendPause(true);
                    break;
                case "resume":
                    Engine.SendPause(false);
                    break;
                case "wait":
                    // The invariant culture reads "0.5" the same way on every machine, and
                    // Engine.Run covers the time in whole frames of 1/30 s.
                    Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                default:
                    Console.WriteLine("Commands: tap NAME, press N, send NAME METHOD, pause, resume, wait SECONDS, quit");
                    break;
            }
            Engine.Frame();
        }
        PlayerPrefs.Save();
    }
}
