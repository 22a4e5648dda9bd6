/*
 * Tests the player in the Game scene: walking by path around water with footsteps and facing, the
 * path length limit, the cursor that previews a click, the work button, taking, stacking and
 * placing stones, refusals, falling and restarting, and the camera. Level rows map to cells as x =
 * column - width / 2 and y = (rows - 1) / 2 - row. Space toggles work mode, in which clicks take
 * or place stones instead of walking.
 */
using DoodleStudio95;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// By that mapping the player starts at (-1, -1) on ground spanning x -2 to 1 and y -1 to 0,
    /// ringed by water.
    /// </summary>
    static readonly string[] Island = { "......", ".####.", ".#P##.", "......" };

    [Fact]
    public void WalkGoesAroundWaterWithFootstepsAndFacesItsDirection()
    {
        StartGame(".....", ".P.#.", ".#.#.", ".###.", ".....");
        // The player starts at (-1, 1). Water at (0, 1) and (0, 0) forces the path down the left
        // column and along the bottom to (1, -1).
        Run("click " + At(1, -1), "wait 0.3");
        Assert.True(Footsteps.isPlaying);
        Run("wait 2");
        Assert.Equal(new Vector3Int(1, -1, 0), PlayerCell);
        Assert.False(Footsteps.isPlaying);
        Assert.Equal("walk_front_right", Player.pivotObject.GetComponent<DoodleAnimator>().playing.name);
        Assert.False(Player.pivotObject.GetComponent<SpriteRenderer>().flipX);
        Run("click " + At(-1, 1), "wait 2.5");
        Assert.Equal(new Vector3Int(-1, 1, 0), PlayerCell);
        Assert.False(Player.falling);
        Assert.Equal("walk_back_right", Player.pivotObject.GetComponent<DoodleAnimator>().playing.name);
        // Walking back up and left shows back_right mirrored by flipX.
        Assert.True(Player.pivotObject.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void PathOfSixteenStepsIsRefusedAndFifteenWalk()
    {
        StartGame(".....................", ".P#################..", ".....................");
        // From x -9, the cell x 7 is 16 steps away and is refused; x 6 is 15 steps away and is
        // walked.
        Run("click " + At(7, 0), "wait 1");
        Assert.Contains("Path request too far!!!", output.ToString());
        Assert.Equal(new Vector3Int(-9, 0, 0), PlayerCell);
        Run("click " + At(6, 0), "wait 5");
        Assert.Equal(new Vector3Int(6, 0, 0), PlayerCell);
    }

    [Fact]
    public void CursorShowsWhatAClickWouldDo()
    {
        StartGame("......", ".####.", ".#P##N", "......");
        Run("mouse " + At(0, 0));
        Assert.Equal("Walk", Cursor);
        Run("mouse " + At(2, -1));
        Assert.Equal("Question", Cursor);
        // After rclick the cursor shows Grab over ground. A stone set at z 2 of that cell makes it
        // NotAllowed.
        Run("rclick " + At(0, 0), "mouse " + At(0, 0));
        Assert.Equal("Grab", Cursor);
        Map("Stacks").SetTile(new Vector3Int(0, 0, 2), Scenes.Asset<Tile>("stone"));
        Run("mouse " + At(0, 0));
        Assert.Equal("NotAllowed", Cursor);
        // Holding the stone from (-2, -1), the cursor shows Build on ground next to the player and
        // NotAllowed on the water at (-1, -2).
        Run("click " + At(-2, -1), "mouse " + At(0, -1));
        Assert.Equal("Build", Cursor);
        Run("mouse " + At(-1, -2));
        Assert.Equal("NotAllowed", Cursor);
        Run("space", "mouse " + At(0, -1));
        Assert.Equal("Walk", Cursor);
    }

    [Fact]
    public void WorkButtonTogglesOnPointerUpAndTakesClicksWhileHovered()
    {
        StartGame(Island);
        Image button = GameObject.Find("WorkButton").GetComponent<Image>();
        Run("ui WorkButton down");
        Assert.Equal("work_pressed", button.sprite.name);
        Assert.False(GridCursor.workMode);
        Run("ui WorkButton up");
        Assert.True(GridCursor.workMode);
        Assert.Equal("work_on", button.sprite.name);
        // While the button is hovered, the world click is swallowed and no stone is taken.
        Run("ui WorkButton enter", "click " + At(0, -1), "ui WorkButton exit", "wait 0.5");
        Assert.False(Player.hasBlock);
        // A click command also turns work mode off here and leaves the work_off sprite.
        Run("ui WorkButton click");
        Assert.False(GridCursor.workMode);
        Assert.Equal("work_off", button.sprite.name);
    }

    [Fact]
    public void StonesAreTakenStackedAndPutInHoles()
    {
        StartGame(Island);
        Image hud = Player.hud.GetComponent<Image>();
        Run("space", "click " + At(0, -1));
        // Taking a stone removes the Ground tile and adds a Nav tile, so the hole is blocked until
        // filled.
        Assert.False(Map("Ground").HasTile(new Vector3Int(0, -1, 0)));
        Assert.True(Map("Nav").HasTile(new Vector3Int(0, -1, 0)));
        Assert.True(Player.hasBlock);
        Assert.Equal("hud_has_stone", hud.sprite.name);
        Assert.True(Player.GetComponent<SpriteRenderer>().enabled);
        Run("click " + At(0, -1));
        Assert.True(Map("Ground").HasTile(new Vector3Int(0, -1, 0)));
        Assert.False(Map("Nav").HasTile(new Vector3Int(0, -1, 0)));
        Assert.Equal("hud_no_stone", hud.sprite.name);
        Assert.False(Player.GetComponent<SpriteRenderer>().enabled);
        // A stone placed on ground goes onto Stacks at z 1, and clicking it again takes it back.
        Run("click " + At(0, 0), "click " + At(-1, 0));
        Assert.True(Map("Stacks").HasTile(new Vector3Int(-1, 0, 1)));
        Run("click " + At(-1, 0));
        Assert.False(Map("Stacks").HasTile(new Vector3Int(-1, 0, 1)));
        Assert.True(Player.hasBlock);
    }

    [Fact]
    public void StoneIsRefusedOnOwnCellOnHoleWithOneNeighbourAndUnderTwoStones()
    {
        StartGame(Island);
        Map("Stacks").SetTile(new Vector3Int(-2, 0, 1), Scenes.Asset<Tile>("stone"));
        Map("Stacks").SetTile(new Vector3Int(-2, 0, 2), Scenes.Asset<Tile>("stone"));
        Run("space", "click " + At(-2, 0), "click " + At(0, -2));
        Assert.False(Player.hasBlock);
        Assert.True(Map("Stacks").HasTile(new Vector3Int(-2, 0, 2)));
        Run("click " + At(0, 0), "click " + At(-1, -1), "click " + At(-1, -2));
        Assert.True(Player.hasBlock);
        Assert.False(Map("Ground").HasTile(new Vector3Int(-1, -2, 0)));
        // Three refusals are counted, matching the three cases in the test's name: the stacked
        // cell (-2, 0), the player's own cell (-1, -1) and the water at (-1, -2), whose only
        // ground neighbour is (-1, -1).
        Assert.Equal(3, output.ToString().Split("sound: nope").Length - 1);
    }

    [Fact]
    public void FartherCellIsWalkedNextToThenTaken()
    {
        StartGame(Island);
        // From (-1, -1), the cell (1, 0) is not next to the player, so the player walks to (0, 0)
        // first.
        Run("space", "click " + At(1, 0), "wait 2");
        Assert.Equal(new Vector3Int(0, 0, 0), PlayerCell);
        Assert.False(Map("Ground").HasTile(new Vector3Int(1, 0, 0)));
        Assert.True(Player.hasBlock);
    }

    [Fact]
    public void FallEndsTheGameAndAClickStartsItAfresh()
    {
        StartGame(Island);
        PlayerController first = Player;
        // Taking the player's own cell starts the fall; the game-over screen appears only between
        // 1 and 4.1 seconds in.
        Run("space", "click " + At(-1, -1), "wait 1");
        Assert.True(first.falling);
        Assert.Null(GameObject.Find("GameOverScreen"));
        Run("wait 3.1");
        Assert.NotNull(GameObject.Find("GameOverScreen"));
        // The click restarts the game even with the work button hovered, where it would otherwise
        // be swallowed.
        Run("ui WorkButton enter", "click " + At(0, 0), "wait 0.1");
        Assert.NotSame(first, Player);
        Assert.False(Player.hasBlock);
        Assert.Equal(0, PlayerController.playerDebt);
        Assert.Null(GameObject.Find("GameOverScreen"));
        Assert.Equal(new Vector3Int(-1, -1, 0), PlayerCell);
        // The player ends on (1, 0), so this click walked rather than took. Work mode is static
        // and was on before the restart, so space turned it off.
        Run("ui WorkButton exit", "space", "click " + At(1, 0), "wait 2");
        Assert.Equal(new Vector3Int(1, 0, 0), PlayerCell);
    }

    [Fact]
    public void CameraFollowsAtItsOffsetAndEasesToAnotherTarget()
    {
        StartGame(Island);
        Transform camera = CameraController.Instance.transform;
        Vector3 offset = camera.position - Player.transform.position;
        Run("click " + At(1, 0), "wait 1");
        Assert.Equal(offset.ToString(), (camera.position - Player.transform.position).ToString());
        Vector3 start = camera.position;
        CameraController.Instance.SetTarget(GameObject.Find("Grid").transform);
        Run("wait 0.02");
        // One 0.02 s wait moves x and y a tenth of the way toward the Grid, which the expected
        // value puts at x and y zero; z stays. For example, x 2.0 becomes 1.8.
        Assert.Equal(new Vector3(start.x * 0.9f, start.y * 0.9f, start.z).ToString(), camera.position.ToString());
    }
}
