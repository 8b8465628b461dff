/*
 * Builds a shared test world. One loopback game server per process serves canned JSON from a temp
 * folder, and each test reloads that folder from the ServerData sample files. Game state,
 * PlayerPrefs and billing handlers are reset before each test. Subclasses drive the game through
 * Start, then Tap, Send or Press, each of which steps one Engine frame. They read results through
 * Rows, Label, Output and the server's request log, and Answer adds or replaces a canned response
 * for one method and path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game world for each test: no objects, empty PlayerPrefs, a new run of the game, and the
/// server stand-in on loopback answering from a copy of its sample data.
/// </summary>
public abstract class World : IDisposable
{
    const int Port = 8643;
    /// <summary>
    /// The folder is named by process id, so separate test processes don't share or delete each
    /// other's folder.
    /// </summary>
    static readonly string data = Path.Combine(Path.GetTempPath(), "gameserver-tests-" + Environment.ProcessId);
    /// <summary>
    /// Static, so the server starts on the first test and serves every later one. Because of this,
    /// and the shared PlayerPrefs and environment, tests run one at a time.
    /// </summary>
    static GameServer server;
    readonly StringWriter output = new StringWriter();

    protected World()
    {
        if (server == null)
        {
            server = new GameServer(Port, data);
            server.Start();
            // Points requests for the remote API base at the loopback server's port.
            Environment.SetEnvironmentVariable("HTTP_REDIRECT", "https://api.parse.com=http://127.0.0.1:" + Port);
        }
        // Wipes the previous test's Answer files and request log before the samples are copied
        // back.
        if (Directory.Exists(data))
            Directory.Delete(data, true);
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "ServerData"), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(data, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "ServerData"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            // Each copy keeps its relative path, and every 8642 in its text is replaced by Port.
            File.WriteAllText(copy, File.ReadAllText(file).Replace("8642", Port.ToString()));
        }
        // Removes the sample referral response, so tests start with no canned answer on that path
        // and add one with Answer when they need it.
        Directory.Delete(Path.Combine(data, "GET/v1/horse-adv/referral"), true);
        NewRun();
        PlayerPrefs.DeleteAll();
        NativeUtil.networkAvailable = true;
        Social.localUser.SignIn(null, null);
        // Clears Unibiller's private static delegate fields and its purchases list by reflection,
        // so callbacks and purchases from an earlier test can't fire into this one.
        foreach (FieldInfo f in typeof(Unibiller).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            f.SetValue(null, null);
        ((System.Collections.IList)typeof(Unibiller).GetField("purchases", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        // From here on, console output goes to the writer behind Output, separately for each test.
        Console.SetOut(output);
    }

    public void Dispose()
    {
        // Also clears the version and plugin failure that tests such as the update checks set.
        Engine.Reset();
        Environment.SetEnvironmentVariable("APP_VERSION", null);
        UniRatePlugin.fails = false;
    }

    /// <summary>Ends this run of the game; a later Start is the next run, with the same PlayerPrefs.</summary>
    protected static void NewRun()
    {
        // Keeps PlayerPrefs but drops the engine's objects, queued native dialogs and DataUtil's
        // private sync times, so the next Start acts like a relaunch rather than a continuing
        // session.
        Engine.Reset();
        NativeUtil.dialogs.Clear();
        ((Dictionary<string, int>)typeof(DataUtil).GetField("lastSyncTimes", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    protected static void Start()
    {
        Engine.Start(Scene.Build);
    }

    protected string Output { get { return output.ToString(); } }

    protected static void Answer(string methodAndPath, string json)
    {
        // Trim('/') stops a leading slash from making the path rooted, which would make
        // Path.Combine drop the data folder. For example, "/GET/v1/x" lands in
        // data/GET/v1/x/response.json.
        string dir = Path.Combine(data, methodAndPath.Trim('/'));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "response.json"), json);
    }

    protected static string[] Requests(string prefix)
    {
        string log = Path.Combine(data, "requests.log");
        // Returns the request log lines that start with prefix, or an empty array if nothing has
        // been logged yet.
        return File.Exists(log) ? File.ReadAllLines(log).Where(l => l.StartsWith(prefix)).ToArray() : new string[0];
    }

    protected static void Tap(string name)
    {
        // Each input helper steps one Engine frame after acting, so the game can react before the
        // test checks the result.
        GameObject.Find(name).GetComponent<dfControl>().Tap();
        Engine.Frame();
    }

    protected static void Send(string name, string method)
    {
        GameObject.Find(name).SendMessage(method);
        Engine.Frame();
    }

    protected static void Press(int button)
    {
        NativeUtil.PressButton(button);
        Engine.Frame();
    }

    protected static string[] Rows(string list)
    {
        Transform items = GameObject.Find(list).transform.Find("ScrollPanel").Find("Items");
        // Returns the names of the row objects under ScrollPanel/Items of the named list, in child
        // order.
        return items.Cast<Transform>().Select(t => t.name).ToArray();
    }

    protected static string Label(string row, string label)
    {
        return GameObject.Find(row).transform.Find(label).GetComponent<dfLabel>().Text;
    }
}
