/*
 * A given folder lets a later Game reload what an earlier one saved in it. The settings go into
 * environment variables and the console is redirected before Register and Start run. Since
 * environment variables, Console.Out and the singletons reached through Get are process-wide, the
 * assembly turns off parallel tests.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host's own scenes and commands, on a prefs and cache folder of its
/// own, and keeps what it logs.
/// </summary>
public sealed class Game : IDisposable
{
    private readonly StringWriter _log = new StringWriter();
    private readonly TextWriter _out = Console.Out;

    public string Folder { get; private set; }

    public Game(string folder = null, string database = null, string language = null)
    {
        Folder = folder ?? Directory.CreateTempSubdirectory("game").FullName;
        Environment.SetEnvironmentVariable("PREFS_DIR", Path.Combine(Folder, "prefs"));
        Environment.SetEnvironmentVariable("CACHE_DIR", Path.Combine(Folder, "cache"));
        // A null database or language deletes the variable, so a value set by an earlier Game does
        // not carry over.
        Environment.SetEnvironmentVariable("FIREBASE_DATABASE", database);
        Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", language);
        Environment.SetEnvironmentVariable("RANDOM_SEED", "7");
        Console.SetOut(_log);
        Scenes.Register();
        Commands.Start();
    }

    public string Log
    {
        get { return _log.ToString(); }
    }

    public void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    public string Show()
    {
        return Commands.Show();
    }

    public static T Get<T>() where T : MonoBehaviour
    {
        return SingletonMonoBehaviour<T>.Instance;
    }

    public static PlayData Data
    {
        get { return Get<GameManager>()._playData; }
    }

    public static StageManager Stage
    {
        get { return Get<StageManager>(); }
    }

    /// <summary>
    /// Only the console is restored. The folder is left in place so a later Game can reopen it.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(_out);
    }
}
