/*
 * Tests obelisks in the Game scene: set-up from level rows, domain and blocked cells as the height
 * changes, the joining letter, growing by work, the debt scroll, end-of-cycle bills, the hum's
 * volume and a restarted game. Most tests use Island and reach an agreed state through
 * AcceptAgreement. That method walks into the domain's unblocked outer ring to open the letter,
 * then clicks Accept and waits. Blocked cells are read from the Nav tilemap and domain cells from
 * the obelisk1 tilemap.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

public class ObeliskTests : GameTest
{
    /// <summary>One obelisk at (-4, 0) on an island; the player at (6, 0), outside its largest domain.</summary>
    static readonly string[] Island =
    {
        ".................", ".###############.", ".###############.", ".###############.", ".###O#########P#.",
        ".###############.", ".###############.", ".###############.", ".................",
    };

    /// <summary>
    /// A property, so it looks the obelisk up by ID on every use and follows whichever scene is
    /// loaded.
    /// </summary>
    static ObeliskController Obelisk => ObeliskManager.GetByID(1);

    static Tilemap Domain => GameObject.Find("obelisk1").GetComponent<Tilemap>();

    /// <summary>Half the side of the domain square drawn for a height.</summary>
    static int Half(int height) => height / 2 % 2 == 0 ? height / 2 + 1 : height / 2;

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static bool Blocked(int x, int y) => Map("Nav").HasTile(new Vector3Int(x, y, 0));

    /// <summary>Walks into the domain's outer ring, which is drawn but not blocked, opening the letter.</summary>
    void WalkIntoDomain() => Run("click " + At(-4 + Half(Obelisk.obHeight) - 1, 0), "wait 4");

    /// <summary>
    /// Walking in opens the letter; the 1.1 s wait after Accept lets the agreement take effect
    /// before the checks.
    /// </summary>
    void AcceptAgreement()
    {
        WalkIntoDomain();
        Run("ui Accept click", "wait 1.1");
    }

    [Fact]
    public void SetUpTurnsFoundationsIntoObelisksWithTheirDomains()
    {
        StartGame(".....................", ".O.......P.........O.", "#....................");
        ObeliskController first = ObeliskManager.GetByID(1), second = ObeliskManager.GetByID(2);
        // Columns map to x as index minus half the row width, and rows to y as (rows - 1) / 2
        // minus the index. In these 21-wide rows, index 1 gives x -9 and index 19 gives x 9, both
        // on y 0.
        Assert.Equal(new Vector3Int(-9, 0, 0), first.obCoords);
        Assert.Equal(new Vector3Int(9, 0, 0), second.obCoords);
        Assert.InRange(first.obHeight, 6, 9);
        Assert.Matches("^[A-Z][^ ]+$", first.obName);
        Tilemap stacks = Map("Stacks");
        // Stacks holds the base at z 1, pillar tiles up to z obHeight and the cap at obHeight + 1.
        Assert.Equal("obelisk_base", stacks.GetTile<Tile>(new Vector3Int(-9, 0, 1)).name);
        Assert.Equal("obelisk_pillar", stacks.GetTile<Tile>(new Vector3Int(-9, 0, first.obHeight)).name);
        Assert.Equal("obelisk_cap", stacks.GetTile<Tile>(new Vector3Int(-9, 0, first.obHeight + 1)).name);
        // (0, 1) is water. (-10, -1) is one cell from the obelisk and falls inside the blocked
        // square, since Half is 3 or 5 for heights 6 to 9.
        Assert.True(Blocked(-9, 0) && Blocked(0, 1) && Blocked(-10, -1));
        GameObject domain = GameObject.Find("obelisk1");
        Assert.True(domain.GetComponent<CompositeCollider2D>().isTrigger);
        Assert.Equal(1, domain.GetComponent<DomainBehavior>().obeliskID);
        Assert.True(domain.GetComponent<Tilemap>().HasTile(new Vector3Int(-9, 0, 1)));
        Assert.Equal("shadow", Map("Overlays").GetTile<Tile>(new Vector3Int(-9, 0, 1)).name);
        // A second level in the same test: 9-wide rows put index 7 at x 3, and GetByID(1) is
        // expected to give that new scene's obelisk.
        StartGame(".........", "......#O#", "......#P#");
        Assert.Equal(new Vector3Int(3, 0, 0), ObeliskManager.GetByID(1).obCoords);
    }

    [Fact]
    public void DomainSquareAndItsBlockedSquareFollowTheHeight()
    {
        StartGame(Island);
        foreach (int height in new[] { 7, 8 })
        {
            // The second argument is a change in height, so height minus the current height sets
            // it to height.
            Obelisk.redrawObelisk(1, height - Obelisk.obHeight);
            int h = Half(height);
            for (int x = -8; x <= 8; x++)
            {
                // For height 7, Half is 3: domain x runs -7 to -2 and blocked x -5 to -3. For
                // height 8, Half is 5: the square runs -9 to 0, cut at -7 where the island's
                // ground begins, and blocked x runs -7 to -1.
                Assert.Equal(x >= -4 - h && x < -4 + h && x >= -7, Domain.HasTile(new Vector3Int(x, 0, 1)));
                if (x > -4 - h + 1 && x < -4 + h - 1) Assert.True(Blocked(x, 0));
            }
        }
        // At height 8, x 0 is in the domain's outer ring and stays walkable.
        Assert.False(Blocked(0, 0));
    }

    [Fact]
    public void LetterDeclinedKeepsTheDomainBlockedAndAcceptedOpensIt()
    {
        StartGame(Island);
        // A click inside the unagreed domain shows the letter before any wait, and input stays
        // locked until Decline or Accept.
        Run("click " + At(-4, 2));
        Assert.Equal("Join " + Obelisk.obName, Text("LetterTitle"));
        Assert.Contains(Obelisk.obName, Text("LetterBody"));
        Assert.NotNull(GameObject.Find("LetterImage").GetComponent<Image>().sprite);
        Assert.Contains("sound: letter", output.ToString());
        Assert.True(PlayerController.inputLock);
        Run("ui Decline click");
        Assert.False(PlayerController.inputLock);
        Assert.True(Blocked(-3, 0));
        AcceptAgreement();
        Assert.False(PlayerController.inputLock);
        Assert.False(Blocked(-3, 0));
        Assert.Contains(1, Player.agreements);
        Assert.Contains(1, Player.delinquents);
        // The debt starts at ten stones per level of height, e.g. "70" for height 7.
        Assert.Equal((Obelisk.obHeight * 10).ToString(), Player.debtText.text);
    }

    [Fact]
    public void WorkGrowsAnAgreedObeliskForAStoneAndTakesOneButNeverTheLast()
    {
        StartGame(Island);
        AcceptAgreement();
        int height = Obelisk.obHeight;
        // Space turns work mode on. The stone taken at (6, 1) is put on the obelisk, raising it by
        // one and paying one stone, e.g. 70 down to 69 for height 7.
        Run("space", "click " + At(6, 1), "click " + At(-4, 2));
        Assert.Equal(height + 1, Obelisk.obHeight);
        Assert.Equal("obelisk_cap", Map("Stacks").GetTile<Tile>(new Vector3Int(-4, 0, height + 2)).name);
        Assert.Equal(height * 10 - 1, Obelisk.playerDebt);
        Assert.DoesNotContain(1, Player.delinquents);
        Assert.False(Player.hasBlock);
        // Clicking the obelisk empty-handed takes a stone back, undoing both the height and the
        // payment.
        Run("click " + At(-4, 2));
        Assert.Equal(height, Obelisk.obHeight);
        Assert.Equal(height * 10, Obelisk.playerDebt);
        Assert.True(Player.hasBlock);
        Obelisk.redrawObelisk(1, 1 - Obelisk.obHeight);
        // The held stone goes back into the hole at (6, 1), so the empty-handed click on the
        // domain tries to take from a height-1 obelisk and is refused.
        Run("click " + At(6, 1), "click " + At(-5, 0));
        Assert.Equal(1, Obelisk.obHeight);
        Assert.Contains("sound: nope", output.ToString());
    }

    [Fact]
    public void ScrollShowsTheDebtInAnAgreedDomain()
    {
        StartGame(Island);
        AcceptAgreement();
        // Walking out first makes the next walk in a fresh entry into the agreed domain, where the
        // scroll shows the debt.
        Run("click " + At(6, 0), "wait 4");
        WalkIntoDomain();
        Assert.Equal(Obelisk.obHeight * 10 + " stones", Text("scrollText"));
        Assert.Equal("scrollIn", GameObject.Find("Scroll").GetComponent<Animator>().lastTrigger);
        Run("click " + At(6, 0), "wait 4");
        Assert.Equal("scrollOut", GameObject.Find("Scroll").GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void BillAtTheEndOfACycleBlocksTheDomainUntilAStoneIsPaid()
    {
        StartGame(Island);
        Assert.Equal("0 : 59", Text("TimerText"));
        AcceptAgreement();
        // Five ticks fit one a second across the 0.1 + 4 + 1.1 seconds waited so far.
        Assert.Equal(5, output.ToString().Split("Timer Tick Event").Length - 1);
        // One stone is paid, then work mode is switched off before the cycle runs out during the
        // 57 s wait.
        Run("space", "click " + At(6, 1), "click " + At(-4, 2), "space");
        Run("wait 57");
        GameObject bill = Assert.Single(Object.FindObjectsOfType<BillBehavior>()).gameObject;
        Assert.Contains(Obelisk.obName, bill.transform.Find("BillText").GetComponent<Text>().text);
        Assert.Contains("sound: bill", output.ToString());
        Assert.True(PlayerController.inputLock);
        Assert.True(Blocked(-3, 0));
        // Clicking the spawned bill dismisses it and unlocks input, but the domain stays blocked
        // until another stone is paid at the obelisk.
        Run("ui Bill(Clone) click");
        Assert.False(PlayerController.inputLock);
        Run("space", "click " + At(6, -1), "click " + At(-4, 2));
        Assert.False(Blocked(-3, 0));
    }

    [Fact]
    public void HumIsLoudNearTheObeliskAndPausedFarAway()
    {
        StartGame(Island);
        AudioSource hum = Obelisk.obAudio;
        Player.transform.position = Obelisk.transform.position + new Vector3(5, 0, 0);
        Run("wait 0.02");
        // The expected volumes are 0.5 at 5 cells, 1 at a diagonal neighbour, and paused at 9
        // cells.
        Assert.Equal(0.5f, hum.volume, 3);
        Assert.True(hum.isPlaying);
        Player.transform.position = Obelisk.transform.position + new Vector3(1, 1, 0);
        Run("wait 0.02");
        Assert.Equal(1f, hum.volume);
        Player.transform.position = Obelisk.transform.position + new Vector3(9, 0, 0);
        Run("wait 0.02");
        Assert.False(hum.isPlaying);
    }

    [Fact]
    public void ReloadedGameFindsItsOwnObelisks()
    {
        StartGame(Island);
        AcceptAgreement();
        Run("space", "click " + At(6, 0), "wait 4.1", "click " + At(6, 0), "wait 0.1");
        Assert.Equal(0, PlayerController.playerDebt);
        // Obelisk, Blocked and Player look their objects up on every call, so these checks read
        // the scene loaded now rather than references kept from before.
        AcceptAgreement();
        Assert.False(Blocked(-3, 0));
        Assert.Equal((Obelisk.obHeight * 10).ToString(), Player.debtText.text);
    }
}
