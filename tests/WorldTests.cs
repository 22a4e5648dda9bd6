/*
 * Tests other things in the world. A neighbour speaks when the player comes next to it, stops when
 * the player leaves and is destroyed when its ground is taken. A plant plays one of its doodles
 * and goes with its ground. In the PathDemo scene a click sends Peter to the clicked cell; the
 * path is read from Mouse's non-public path field by reflection.
 */
using System.Reflection;
using DoodleStudio95;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    [Fact]
    public void NeighbourTalksWhenMetIsWalkedToAndFallsWithoutGround()
    {
        StartGame("........", ".##N###.", ".######.", ".#P####.", "........");
        GameObject neighbour = GameObject.Find("Neighbor");
        NeighborBehavior behaviour = neighbour.GetComponent<NeighborBehavior>();
        // Clicking the neighbour's cell (-1, 1) walks the player from (-2, -1) to (-1, 0), next to
        // it.
        Run("click " + At(-1, 1), "wait 2");
        Assert.Equal(new Vector3Int(-1, 0, 0), PlayerCell);
        Assert.True(behaviour.wordBubble.activeSelf);
        Assert.Equal(behaviour.message, behaviour.bubbleMessage.GetComponent<Text>().text);
        Assert.Equal("bubbleIn", behaviour.bubbleAnimator.lastTrigger);
        Assert.Contains("sound: lament", output.ToString());
        Assert.InRange(behaviour.audioSource.pitch, 0.6f, 0.9f);
        // Walking away to (2, -1) plays bubbleOut and leaves the bubble text as a single space.
        Run("click " + At(2, -1), "wait 2");
        Assert.Equal("bubbleOut", behaviour.bubbleAnimator.lastTrigger);
        Assert.Equal(" ", behaviour.bubbleMessage.GetComponent<Text>().text);
        Run("space", "click " + At(-1, 1), "wait 3");
        Assert.False(Map("Ground").HasTile(new Vector3Int(-1, 1, 0)));
        // == is used because Unity overloads it, so a destroyed object compares equal to null
        // while the reference itself is not null.
        Assert.True(neighbour == null);
    }

    [Fact]
    public void PlantPlaysOneAnimationAndGoesWithItsGround()
    {
        StartGame(".....", ".#T#.", ".#P#.", ".....");
        PlantController plant = GameObject.Find("Plant").GetComponent<PlantController>();
        Assert.Contains(plant.GetComponent<DoodleAnimator>().playing, plant.doodles);
        // The plant stands on (0, 0), next to the player at (0, -1); taking that ground removes
        // the plant within a frame.
        Run("space", "click " + At(0, 0), "wait 0.02");
        Assert.Null(GameObject.Find("Plant"));
    }

    [Fact]
    public void PathDemoSendsPeterAroundTheWallToTheClickedCell()
    {
        Scenes.Start(new[] { "P" });
        Run("load PathDemo", "click 4.5 0.5", "wait 5");
        Vector3 peter = GameObject.Find("Peter").transform.position;
        Assert.Equal(new Vector3Int(4, 0, 0), new Vector3Int((int)System.Math.Floor(peter.x), (int)System.Math.Floor(peter.y), 0));
        // The path's first point (0, 0) is where it begins, and its last is the clicked cell (4,
        // 0).
        object path = typeof(Mouse).GetField("path", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameObject.Find("Mouse").GetComponent<Mouse>());
        var points = ((SimplePF2D.Path)path).GetPathPointList();
        Assert.Equal(new Vector3Int(0, 0, 0), points[0]);
        Assert.Equal(new Vector3Int(4, 0, 0), points[points.Count - 1]);
    }
}
