using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes and drives them with the example's commands.</summary>
public abstract class GameTest
{
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(output);
        GridCursor.workMode = false;
        PlayerController.inputLock = false;
    }

    /// <summary>Opens the Desktop, then the Game scene with the level given, through the game icon.</summary>
    protected void StartGame(params string[] level)
    {
        Scenes.Start(level);
        Run("ui GameIcon doubleclick", "wait 0.1");
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) Assert.Null(Program.Run(command));
    }

    /// <summary>The world point at the centre of a cell, as the commands take it.</summary>
    protected static string At(int x, int y) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", x + 0.5f, y + 0.5f);

    protected static string Cursor => GameObject.Find("Cursor").GetComponent<SpriteRenderer>().sprite.name;

    protected static AudioSource Footsteps => UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(a => a.clip != null && a.clip.name == "footsteps");

    protected static PlayerController Player => PlayerController.Instance;

    protected static Tilemap Map(string name) => GameObject.Find(name).GetComponent<Tilemap>();

    protected static Vector3Int PlayerCell => Map("Ground").WorldToCell(Player.transform.position);
}
