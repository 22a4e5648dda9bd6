/*
 * Checks that double-clicking the game icon loads the Game scene with the level's one obelisk,
 * whose cap tile sits on Stacks at obHeight + 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void GameIconDoubleClickLoadsTheGameWithItsObelisksOnTheStacks()
    {
        StartGame(".........", ".O..#..P.", ".........");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        ObeliskController obelisk = Assert.Single(Object.FindObjectsOfType<ObeliskController>());
        Assert.True(Map("Stacks").HasTile(new Vector3Int(obelisk.obCoords.x, obelisk.obCoords.y, obelisk.obHeight + 1)));
    }
}
