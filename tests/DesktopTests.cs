/*
 * Checks the desktop scene by sending text commands through Run and reading components found by
 * object name. The tests cover icon selection, dragging icons and windows, closing and reopening a
 * window, the game icon's scene loading and the clock. xUnit builds a new instance for each test,
 * so the constructor starts the scenes afresh every time, with the single level row P.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DesktopTests : GameTest
{
    public DesktopTests() => Scenes.Start(new[] { "P" });

    static IconBehavior Icon(string name) => GameObject.Find(name).GetComponent<IconBehavior>();

    [Fact]
    public void PressSelectsOneIconAtATime()
    {
        // A press selects the icon: its picture gets the icon_selected sprite, its own Image turns
        // black and its label's red channel reaches 1.
        Run("ui NotesIcon down");
        Assert.Equal("icon_selected", Icon("NotesIcon").icon.GetComponent<Image>().sprite.name);
        Assert.Equal(new Color(0, 0, 0).ToString(), Icon("NotesIcon").GetComponent<Image>().color.ToString());
        Assert.True(Icon("NotesIcon").text.color.r >= 1);
        // Pressing a second icon deselects the first, which goes back to the icon sprite and a
        // label red of 0.
        Run("ui GameIcon down");
        Assert.Equal("icon_selected", Icon("GameIcon").icon.GetComponent<Image>().sprite.name);
        Assert.Equal("icon", Icon("NotesIcon").icon.GetComponent<Image>().sprite.name);
        Assert.Equal(0f, Icon("NotesIcon").text.color.r);
    }

    [Fact]
    public void IconsAndWindowsDragByTheDeltaOverTheCanvasScale()
    {
        // A delta of (10, 4) ends at (5, 2) and (-6, 2) at (-3, 1), which fits positions starting
        // at zero and a canvas scale of 2. Dragging the window's text moves the whole NotesWindow.
        Run("ui GameIcon drag 10 4", "ui NotesText drag -6 2");
        Assert.Equal(new Vector2(5, 2).ToString(), Icon("GameIcon").GetComponent<RectTransform>().anchoredPosition.ToString());
        Assert.Equal(new Vector2(-3, 1).ToString(), GameObject.Find("NotesWindow").GetComponent<RectTransform>().anchoredPosition.ToString());
    }

    [Fact]
    public void WindowClosesWithItsButtonAndOpensWithItsIcon()
    {
        GameObject window = GameObject.Find("NotesWindow");
        Assert.Contains(window.GetComponent<WindowBehavior>(), GUIController.AllWindows);
        Assert.Contains(Icon("NotesIcon"), GUIController.AllIcons);
        Run("ui CloseButton click");
        // Find gives null once the window is closed, but the object fetched before stays in hand,
        // so it can be checked after the icon's double click.
        Assert.Null(GameObject.Find("NotesWindow"));
        Run("ui NotesIcon doubleclick");
        Assert.True(window.activeSelf);
    }

    [Fact]
    public void GameIconStartsTheNextSceneButNotPastTheLast()
    {
        IconBehavior gameIcon = Icon("GameIcon");
        Run("ui GameIcon doubleclick", "wait 0.02");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Run("load PathDemo");
        // gameIcon was fetched before PathDemo was loaded and is called directly; the active scene
        // is still PathDemo afterwards.
        gameIcon.startGame();
        Run("wait 0.02");
        Assert.Equal("PathDemo", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClockShowsTwelveHourTime()
    {
        Run("wait 0.02");
        // "hh" is the zero-padded 12-hour format in .NET, so 13:05 must show as 01:05.
        Assert.Equal(DateTime.Now.ToString("hh:mm"), GameObject.Find("Clock").GetComponent<Text>().text);
    }
}
