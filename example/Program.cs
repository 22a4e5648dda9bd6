using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: plays the engine's part. It builds the scenes, then reads one command a line from
/// standard input, feeds it to the game as input and runs the frames.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string levelFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "level.txt");
        Scenes.Start(File.ReadAllLines(levelFile));
        Console.WriteLine("Desktop scene open. Commands: mouse X Y, click X Y, rclick X Y, space, ui NAME down|up|click|doubleclick|enter|exit|drag DX DY, wait S, load SCENE, show");
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string error = Run(line);
            if (error != null) Console.WriteLine(error);
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>Runs one command; returns a message when it can't.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        switch (words[0])
        {
            case "mouse":
            case "click":
            case "rclick":
                if (words.Length < 3) return "usage: " + words[0] + " X Y";
                Engine.pointer = new Vector2(Number(words[1]), Number(words[2]));
                if (words[0] != "mouse") InputControl.Press(words[0] == "click" ? UnityEngine.InputSystem.Mouse.current.leftButton : UnityEngine.InputSystem.Mouse.current.rightButton);
                Engine.Frame();
                return null;
            case "space":
                InputControl.Press(Keyboard.current.spaceKey);
                Engine.Frame();
                return null;
            case "ui":
                if (words.Length < 3) return "usage: ui NAME down|up|click|doubleclick|enter|exit|drag DX DY";
                Vector2 delta = words.Length > 4 ? new Vector2(Number(words[3]), Number(words[4])) : Vector2.zero;
                return Engine.Pointer(words[1], words[2], delta) ? null : "no UI object " + words[1] + " takes " + words[2];
            case "wait":
                Engine.Wait(words.Length > 1 ? Number(words[1]) : 1);
                return null;
            case "load":
                if (words.Length < 2) return "usage: load SCENE";
                UnityEngine.SceneManagement.SceneManager.LoadScene(words[1]);
                Engine.Frame();
                return null;
            case "show":
                Console.Write(Show());
                return null;
            default:
                return "unknown command: " + words[0];
        }
    }

    /// <summary>
    /// The screen stand-in: the map around the player (. water, # ground, O obelisk, 1 and 2 stacked
    /// stones, : domain, @ player), then the game's state, every active Text, every Animator's last
    /// trigger and every sound playing.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        PlayerController player = PlayerController.Instance;
        GameObject ground = GameObject.Find("Ground");
        if (player != null && ground != null)
        {
            Tilemap groundMap = ground.GetComponent<Tilemap>(), stacks = GameObject.Find("Stacks").GetComponent<Tilemap>();
            Vector3Int at = groundMap.WorldToCell(player.transform.position);
            for (int y = at.y + 6; y >= at.y - 6; y--)
            {
                for (int x = at.x - 12; x <= at.x + 12; x++)
                {
                    Vector3Int cell = new Vector3Int(x, y, 0);
                    char c = groundMap.HasTile(cell) ? '#' : '.';
                    if (c == '#' && Object.FindObjectsOfType<DomainBehavior>().Any(d => d.GetComponent<Tilemap>().HasTile(new Vector3Int(x, y, 1)))) c = ':';
                    if (stacks.HasTile(new Vector3Int(x, y, 1))) c = stacks.HasTile(new Vector3Int(x, y, 2)) ? '2' : '1';
                    if (ObeliskManager.AllObelisks.Any(o => o != null && o.obCoords == cell)) c = 'O';
                    screen.Append(cell == at ? '@' : c);
                }
                screen.AppendLine();
            }
            screen.AppendLine("player cell: " + at + (player.falling ? " (falling)" : ""));
            screen.AppendLine("work mode: " + (GridCursor.workMode ? "on" : "off") + "; holding a stone: " + (player.hasBlock ? "yes" : "no"));
        }
        GameObject peter = GameObject.Find("Peter");
        if (peter != null) screen.AppendLine("Peter at " + peter.transform.position);
        GameObject cursor = GameObject.Find("Cursor");
        if (cursor != null)
        {
            SpriteRenderer icon = cursor.GetComponent<SpriteRenderer>();
            screen.AppendLine("cursor: " + (icon.enabled && icon.sprite != null ? icon.sprite.name : "Arrow"));
        }
        if (GameObject.Find("GameController") != null) screen.AppendLine("game over screen: " + (GameObject.Find("GameOverScreen") != null ? "up" : "down"));
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Trim() != ""))
            screen.AppendLine("text " + text.name + ": " + text.text);
        foreach (Animator animator in Object.FindObjectsOfType<Animator>().Where(a => a.lastTrigger != null))
            screen.AppendLine("animator " + animator.name + ": " + animator.lastTrigger);
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
            screen.AppendLine("playing " + source.clip.name + " at volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture));
        return screen.ToString();
    }
}
