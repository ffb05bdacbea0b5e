using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// A fresh start of the player with its own prefs file, driven by the player's commands; what the
/// game prints is caught.
/// </summary>
public sealed class Game : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "maze-test-" + Guid.NewGuid().ToString("N"));
    private readonly TextWriter console = Console.Out;
    private readonly string workingFolder = Environment.CurrentDirectory;
    private readonly StringWriter output = new StringWriter();
    private static readonly string maps = Path.Combine(Application.dataPath, "Resources", "Maps");
    private static readonly string editorMaps = Path.Combine(Application.dataPath, "maps");
    private readonly string[] mapsBefore = Directory.GetFiles(maps);
    public Player Player { get; private set; }

    /// <summary>Starts at the scene; the working folder is the game's own, where it writes files.</summary>
    public Game(string scene = "menu", int seed = 1)
    {
        Directory.CreateDirectory(folder);
        Environment.CurrentDirectory = folder;
        Console.SetOut(output);
        UnityEngine.Random.InitState(seed);
        Player = new Player(scene, PrefsFile);
    }

    /// <summary>A second start of the program with the same prefs file.</summary>
    public void Restart(string scene = "menu")
    {
        Player = new Player(scene, PrefsFile);
    }

    public string PrefsFile { get { return Path.Combine(folder, "prefs.txt"); } }

    public string Folder { get { return folder; } }

    /// <summary>The menu with a name given and the tutorial skipped, then level N clicked.</summary>
    public static Game AtLevel(int level)
    {
        var game = new Game();
        game.Do("type Name Tester", "click Ok", "click Play", "click Skip", "click LevelButton(Clone)#" + level);
        return game;
    }

    /// <summary>Runs the commands; returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        var before = output.ToString().Length;
        foreach (string command in commands) Player.Execute(command);
        return output.ToString().Substring(before);
    }

    public string Show() { return Do("show"); }

    /// <summary>All that the game printed so far.</summary>
    public string Printed { get { return output.ToString(); } }

    public void Dispose()
    {
        Console.SetOut(console);
        Environment.CurrentDirectory = workingFolder;
        Directory.Delete(folder, true);
        // What the editors saved in the game's data folder is removed: the editor's maps folder and
        // the levels that the generator saved beside the game's own.
        if (Directory.Exists(editorMaps)) Directory.Delete(editorMaps, true);
        foreach (string map in Directory.GetFiles(maps).Except(mapsBefore)) File.Delete(map);
    }
}
