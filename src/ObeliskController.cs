/*
 * Runs one obelisk on the tile grid. It draws the obelisk as stacked tiles, a square domain of
 * trigger tiles around it and a shadow strip below it, and it blocks or opens pathfinding cells in
 * that domain. Awake registers the obelisk with ObeliskManager and GridCursor. Start looks up the
 * scene tilemaps, builds the obelisk's own domain tilemap, then draws everything through
 * InitializeObelisk. Clicks reach doInteraction, which either opens the agreement letter (walk
 * mode, no agreement) or moves one block between the obelisk and the player (work mode, agreement
 * held), redrawing through redrawObelisk; Update fades the obelisk's audio with the player's
 * distance.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class ObeliskController : CursorInteractableMB
{
    SimplePathFinding2D pf;

    private GameObject playerObject;
    public GameObject letterObject;
    public int obID;
    public int obHeight;
    /// <summary>
    /// Counts blocks taken minus blocks returned by the player; ObeliskManager.AggregateDebt sums
    /// it over all obelisks.
    /// </summary>
    public int playerDebt;
    public string obName;
    public string obSubstance;
    /// <summary>
    /// Cell of the obelisk base: the stack is drawn at this x and y with rising z, the domain
    /// square is placed around it, and the shadows hang down from it.
    /// </summary>
    public Vector3Int obCoords;
    public Tile domainTile;
    public Tile blockShadow, capShadow;
    public Tile block;
    public Tile stackBlock;
    public Tile capStone;
    private Grid grid;
    public Tilemap groundMap;
    public Tilemap navMap;
    public Tilemap stacksMap;
    /// <summary>
    /// Per-obelisk tilemap made in Start by CreateTilemap; it holds this obelisk's domain tiles,
    /// and its composite collider is what the hover test checks.
    /// </summary>
    public Tilemap obTilemap;
    public Tilemap overlayTilemap;
    private Tile ground;
    public AudioSource obAudio;
    /// <summary>
    /// Used by Update's fade: volume is full at or inside maxVolumeDistance and zero at or beyond
    /// minVolumeDistance.
    /// </summary>
    public float maxVolumeDistance = 2;
    public float minVolumeDistance = 8;

    private Animator letterAnimator;

    public bool isMouseHovered()
    {
        Collider2D col;
        // If fetching the collider throws, for instance while obTilemap is not yet assigned, the
        // mouse counts as not hovering.
        try
        {
            col = obTilemap.GetComponent<CompositeCollider2D>();
        }
        catch
        {
            return false;
        }

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        return col != null && col.OverlapPoint(mousePos);
    }

    /// <summary>
    /// Reports whether a click here should go to doInteraction instead of walking or working. In
    /// work mode over an agreed obelisk it sets the cursor to Build when the player carries a block
    /// and to Grab otherwise. In walk mode over a non-agreed obelisk it returns true but leaves the
    /// cursor sprite as passed in.
    /// </summary>
    public override bool hasInteractionThatOverridesWalkOrWorkAtCurrentMousePos(ref GridCursor.CursorType overrideCursorSprite)
    {
        if (isMouseHovered())
        {
            if (workingInAgreedObeliskZone())
            {
                if (PlayerController.Instance.hasBlock) overrideCursorSprite = GridCursor.CursorType.Build;
                else overrideCursorSprite = GridCursor.CursorType.Grab;
                return true;
            }
            else if (walkingInNonAgreedObeliskZone())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The two mode checks split on the agreement: work mode without an agreement and walk mode
    /// with one match neither, so clicks in those cases take no obelisk action.
    /// </summary>
    private bool workingInAgreedObeliskZone()
    {
        bool isObeliskOwned = PlayerController.Instance.agreements.Contains(this.obID);

        return GridCursor.workMode && isObeliskOwned;
    }

    private bool walkingInNonAgreedObeliskZone()
    {
        bool isObeliskOwned = PlayerController.Instance.agreements.Contains(this.obID);

        return !GridCursor.workMode && !isObeliskOwned;        
    }

    /// <summary>
    /// Work is refused over the domain of any obelisk the player has no agreement with, whatever
    /// the delinquency state.
    /// </summary>
    public override bool blocksWorkAtCurrentMousePos()
    {
        return isMouseHovered() && !PlayerController.Instance.agreements.Contains(this.obID);
    }

    public override void doInteraction()
    {
        bool isObeliskOwned = PlayerController.Instance.agreements.Contains(this.obID);

        GridCursor.CursorType overrideCursorSprite = GridCursor.CursorType.Null;
        if (hasInteractionThatOverridesWalkOrWorkAtCurrentMousePos(ref overrideCursorSprite))
        {
            // Opening the letter locks player input and fills in the agreement; a falling player
            // gets nothing.
            if (walkingInNonAgreedObeliskZone())
            {
                Debug.LogError("You Have Clicked in a non-agreed obelisk zone");
                var falling = playerObject.GetComponent<PlayerController>().falling;
                if (!isObeliskOwned && !falling )
                {
                    
                    playerObject.GetComponent<PlayerController>().ToggleInputLock();
                    letterObject.GetComponent<AgreementBehavior>().WriteAgreement(this.obName, this.obHeight, this.obID);
                    letterAnimator.SetTrigger("letterIn");
                }
                return;
            }
            else if (workingInAgreedObeliskZone())
            {
                // Working behavior with the obelisk -- take a block off or put a block on
                if (PlayerController.Instance.hasBlock)
                {
                    // Height goes up by one and this obelisk's debt down by one before the payment
                    // is recorded with the player, so the domain check below sees the updated
                    // delinquency.
                    redrawObelisk(this.obID,1);
                    playerDebt -= 1;
                    PlayerController.Instance.MakePayment(this.obID);
                    // A payment that clears the delinquency opens the domain again.
                    BlockDomainToggle(this.obID, !checkAgreement(this.obID));
                    PlayerController.Instance.toggleUIBlock();
                    PlayerController.Instance.audioSource.PlayOneShot(PlayerController.Instance.stonePutSound);
                }
                else if (obHeight > 1)
                {
                    redrawObelisk(this.obID, -1);
                    playerDebt += 1;
                    PlayerController.Instance.toggleUIBlock();
                    PlayerController.Instance.audioSource.PlayOneShot(PlayerController.Instance.stoneGetSound);
                }
                else
                {
                    // prevent the player from grabbing the last block
                    PlayerController.Instance.audioSource.PlayOneShot(PlayerController.Instance.nopeSound);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Registering in Awake lets redrawObelisk and BlockDomainToggle find every obelisk loaded with
    /// the scene through ObeliskManager.GetByID by the time any Start runs.
    /// </summary>
    private void Awake()
    {
        ObeliskManager.Register(this);
        GridCursor.RegisterInteractable(this);
    }

    /// <summary>
    /// Order matters here. The grid must be found before CreateTilemap parents the new tilemap to
    /// it, and obTilemap must exist before InitializeObelisk draws the domain onto it. The lookups
    /// need scene objects named Grid, Ground, Stacks, Overlays and Letter, a Nav child under Grid
    /// and a Player tag.
    /// </summary>
    private void Start()
    {
        // Grab Tilemaps
        grid = GameObject.Find("Grid")
                          .GetComponent<Grid>();

        groundMap = GameObject.Find("Ground")
                              .GetComponent<Tilemap>();

        navMap = GameObject.Find("Grid")
                           .transform.Find("Nav")
                           .GetComponent<Tilemap>();
        stacksMap = GameObject.Find("Stacks")
                              .GetComponent<Tilemap>();

        obTilemap = CreateTilemap("obelisk" + obID.ToString());
        overlayTilemap = GameObject.Find("Overlays").GetComponent<Tilemap>();


        playerObject = GameObject.FindWithTag("Player");
        pf = GameObject.Find("Grid").GetComponent<SimplePathFinding2D>();

        letterObject = GameObject.Find("Letter");
        letterAnimator = letterObject.GetComponent<Animator>();
        InitializeObelisk();
         obAudio = GetComponent<AudioSource>();

        interactionColliders.Add(obTilemap.GetComponent<CompositeCollider2D>());
    }

    // Method to create the Tilemap on the fly
    Tilemap CreateTilemap(string tilemapName)
    {
        // Create a new GameObject with the provided name
        GameObject tilemapObject = new GameObject(tilemapName);

        // Add Tilemap component and configure
        Tilemap tilemap = tilemapObject.AddComponent<Tilemap>();
        TilemapRenderer tilemapRenderer = tilemapObject.AddComponent<TilemapRenderer>();
        TilemapCollider2D tilemapCollider = tilemapObject.AddComponent<TilemapCollider2D>();
        // A CompositeCollider2D needs a Rigidbody2D; freezing it keeps the domain still under
        // physics, and the trigger setting gives overlap tests without solid collisions.
        Rigidbody2D rb = tilemapObject.AddComponent<Rigidbody2D>();
        CompositeCollider2D compCol = tilemapObject.AddComponent<CompositeCollider2D>();

        DomainBehavior domBeh = tilemapObject.AddComponent<DomainBehavior>();


        // The DomainBehavior receives copies of the id, name and height as they are at this
        // moment.
        domBeh.obeliskID = obID;
        domBeh.obeliskName = obName; 
        domBeh.obeliskHeight = obHeight;

        tilemap.tileAnchor = new Vector3(0f,0f,1.0f);


        // Set it as a child of the Grid
        tilemapObject.transform.SetParent(grid.transform);

        // Configure the Tilemap settings

        tilemapRenderer.sortingLayerName = "Default";
        tilemap.orientation = Tilemap.Orientation.XY;
        tilemapRenderer.mode = TilemapRenderer.Mode.Individual;
        tilemapRenderer.sortingOrder = 0;

        // gotta put these in the tilemap collider for some reason
        tilemapCollider.usedByComposite = true;
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        compCol.isTrigger = true;
        compCol.geometryType = CompositeCollider2D.GeometryType.Polygons;


        return tilemap;
    }

    /// <summary>
    /// Hangs a shadow strip downward (decreasing y) from the base on the overlay layer at z=1, only
    /// over cells that have ground at z=0. For height 3, block shadows land at y and y-1 and the
    /// cap shadow at y-2; for height 1 the loop is skipped and only the cap shadow lands at y.
    /// </summary>
    private void AddShadow(Tilemap thisTilemap, Vector3Int coords, int height)
    {
        var shadowHeight = height - 1;
        // Define the gradient tile position
        for (int h = 0; h <= shadowHeight - 1; h++)
        {
            Vector3Int shadowPos = new Vector3Int(coords.x, coords.y - h, 1);
            Vector3Int shadowRootPos = new Vector3Int(coords.x, coords.y - h, 0);

            ground = groundMap.GetTile<Tile>(shadowRootPos);
            Debug.Log("Trying to add a shadow");
            if (ground != null)
            {
                Debug.Log("Found ground for a shadow");
                thisTilemap.SetTile(shadowPos, blockShadow);
            }
        }
        var capPos = new Vector3Int(coords.x, coords.y - shadowHeight, 0);

        ground = groundMap.GetTile<Tile>(capPos);
        if (ground != null)
        {
            Debug.Log("Found ground for a shadow cap");
            thisTilemap.SetTile(new Vector3Int(coords.x, coords.y - shadowHeight, 1), capShadow);
        }
    }

    /// <summary>
    /// Fills a square of domain tiles at z=1 around the base, on ground cells only. The half-width
    /// h is height/2, raised by one when even, and the loops run from -h to h-1, so the square is
    /// 2h wide and sits one cell toward lower x and y. Height 4 gives h=2, raised to 3, covering
    /// x-3 to x+2 (6 cells); height 1 gives h=0, raised to 1, a 2x2 square.
    /// </summary>
    private void AddDomain(Tilemap thisTilemap, Vector3Int coords, int height)
    {
        Vector3Int dCoords = coords;

        int h = height / 2;

        if (h % 2 == 0) h += 1;

        dCoords.z = 1;

        for (int x = coords.x - h; x < coords.x + h; x++)
        {

            for (int y = coords.y - h; y < coords.y + h; y++)
            {
                Debug.Log("Trying to add a domain");
                dCoords.x = x;
                dCoords.y = y;
                Vector3Int parentCoord = new Vector3Int(x, y, 0);
                ground = groundMap.GetTile<Tile>(parentCoord);
                if (ground != null)
                {
                    {
                        Debug.Log("I found ground for a domain");
                        thisTilemap.SetTile(dCoords, domainTile);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Changes the height of the obelisk with the given id by heightMod and redraws its stack,
    /// shadow and domain; a result of zero or less only plays the nope sound and changes nothing.
    /// Old tiles are cleared using currentHeight before new ones are drawn with the new height, so
    /// a shrink leaves no upper tiles behind.
    /// </summary>
    public void redrawObelisk(int id, int heightMod)
    { 
        ObeliskController thisOb = ObeliskManager.GetByID(id);

        var currentHeight = thisOb.obHeight;
        var newHeight = thisOb.obHeight + heightMod;


        if (newHeight > 0)
        {
            thisOb.obHeight = newHeight;

            // # CLEAR THE STACKS MAP
            // delete the block on top of the stack
            Vector3Int blockPlace = new Vector3Int(thisOb.obCoords.x, thisOb.obCoords.y, thisOb.obCoords.z + 1);
            stacksMap.SetTile(blockPlace, null);

            // delete the old stacks
            for (int s = 1; s <= currentHeight - 1; s++)
            {
                Vector3Int stackBlockPlace = new Vector3Int(thisOb.obCoords.x, thisOb.obCoords.y, s + 1);
                stacksMap.SetTile(stackBlockPlace, null);
            }
            // delete the top cap
            Vector3Int oldCapPlace = new Vector3Int(thisOb.obCoords.x, thisOb.obCoords.y, currentHeight + 1);
            stacksMap.SetTile(oldCapPlace, null);

            // # ADD THE NEW STACKS
            // Set the block on top of the stack
            stacksMap.SetTile(blockPlace, block);
            // Set the new stacks
            for (int s = 1; s <= newHeight - 1; s++)
            {
                Vector3Int stackBlockPlace = new Vector3Int(thisOb.obCoords.x, thisOb.obCoords.y, s + 1);
                stacksMap.SetTile(stackBlockPlace, stackBlock);
            }
            // set the new cap at the new height
            Vector3Int capPlace = new Vector3Int(thisOb.obCoords.x, thisOb.obCoords.y, thisOb.obHeight + 1);
            stacksMap.SetTile(capPlace, capStone);

            // # SHADOWS

            // ## CLEAR THE SHADOWS MAP
            // delete the old shadows
            var oldShadowHeight = currentHeight;

            // Clears rows y down to y minus currentHeight, which covers every shadow AddShadow
            // drew for the old height, whose lowest is the cap at y minus (currentHeight-1).
            for (int h = 0; h <= oldShadowHeight; h++)
            {
                Vector3Int shadowPos = new Vector3Int(thisOb.obCoords.x, thisOb.obCoords.y - h, 1);
                Debug.Log("Trying to delete a shadow");
                overlayTilemap.SetTile(shadowPos, null);
            }

            overlayTilemap.SetTile(new Vector3Int(obCoords.x, obCoords.y - oldShadowHeight, 1), null);



            // # DOMAINS

            // ## CLEAR THE DOMAIN MAP
            // delete the old domain

            int oldDomainHeight = currentHeight / 2;

            if (oldDomainHeight % 2 == 0) oldDomainHeight += 1;

            Vector3Int oldDomainCoords = thisOb.obCoords;
            oldDomainCoords.z = 1;

            for (int x = thisOb.obCoords.x - oldDomainHeight; x < thisOb.obCoords.x + oldDomainHeight; x++)
            {

                for (int y = thisOb.obCoords.y - oldDomainHeight; y < thisOb.obCoords.y + oldDomainHeight; y++)
                {

                    Debug.Log("Trying to erase the old domain");
                    oldDomainCoords.x = x;
                    oldDomainCoords.y = y;
                    obTilemap.SetTile(oldDomainCoords,null);
                    
                }
            }

            // ## NOW ADD THE NEW DOMAIN


                AddDomain(obTilemap, obCoords, obHeight);

            // if not an owner or debtor, re-block the domain
            if (!checkAgreement(obID))
            {
                BlockDomainToggle(obID, true);
            }

            // ## ADD THE NEW SHADOWS
            AddShadow(overlayTilemap, obCoords, obHeight);

            return;
        }
        PlayerController.Instance.audioSource.PlayOneShot(PlayerController.Instance.nopeSound);
        return;

    }

    /// <summary>
    /// True only when the player holds an agreement for obID and is not listed as delinquent on it;
    /// both lists are read from the Player object found in Start.
    /// </summary>
    public bool checkAgreement(int obID)
    {
        // if player is an owner...
        if (playerObject.GetComponent<PlayerController>().agreements.Contains(obID))
        {
            // ... check to see if he's in debt...
            if (playerObject.GetComponent<PlayerController>().delinquents.Contains(obID))
            {
                // ... He must pay...
                return false;
            } else
            {
                // ... He may pass
                return true;
            }
        } else
        {
            return false;
        }
    }

    /// <summary>
    /// Marks ground cells of the domain as blocked or open for SimplePathFinding2D. Its half-width
    /// is AddDomain's value minus one, so it covers a square one cell smaller on each side. Height
    /// 4 gives 3-1=2, cells x-2 to x+1; height 1 gives 0, so the loops do nothing.
    /// </summary>
    public void BlockDomainToggle(int id, bool isLocked)
    {
        ObeliskController thisOb = ObeliskManager.GetByID(id);

        Vector3Int obCoords = thisOb.obCoords;
        int obHeight = thisOb.obHeight;


        int newh = obHeight / 2;

        if (newh % 2 == 0) newh += 1;

        newh -= 1;

        for (int x = obCoords.x - newh; x < obCoords.x + newh; x++)
        {

            for (int y = obCoords.y - newh; y < obCoords.y + newh; y++)
            {
                Debug.Log("Trying to add a domain");
                Vector3Int parentCoord = new Vector3Int(x, y, 0);
                ground = groundMap.GetTile<Tile>(parentCoord);
                if (ground != null)
                {
                    Debug.Log("I found ground for a domain");
                    if (isLocked)
                    {
                        pf.SetNavTileBlocked(parentCoord, true);

                    }
                    else
                    {
                        // Opening also removes any tile from navMap at that cell.
                        pf.SetNavTileBlocked(parentCoord, false);
                        navMap.SetTile(parentCoord, null);
                    }
                }
            }
        }

        // Block the Obelisk
        pf.SetNavTileBlocked(thisOb.obCoords, true);
    }


    /// <summary>
    /// Volume is the inverse lerp from minVolumeDistance down to maxVolumeDistance over the flat
    /// distance to the player. With 8 and 2, a distance of 5 gives 0.5, and 8 or more gives 0.
    /// </summary>
    private void Update()
    {
        Vector3 dir = transform.position - PlayerController.Instance.transform.position;
        dir.z = 0;
        float dist = dir.magnitude;

        obAudio.volume = Mathf.InverseLerp(minVolumeDistance, maxVolumeDistance, dist);
        

        bool tooFar = obAudio.volume <= 0;
        // Acts only when the playing state disagrees with audibility: it pauses at zero volume and
        // resumes as soon as any volume returns.
        if (obAudio.isPlaying != !tooFar)
        {
            if (tooFar)
            {
                obAudio.Pause();
            }
            else
            {
                obAudio.Play();
            }
        }
    }

    /// <summary>
    /// Draws the initial domain, blocks it for pathfinding regardless of agreements, and adds the
    /// shadow; it needs obTilemap, so Start calls it after CreateTilemap.
    /// </summary>
    private void InitializeObelisk()
    {

        Debug.Log("I, " + this.obName + ", the " + this.obID + " obelisk, have been reified. My domain is " + obTilemap);

        AddDomain(obTilemap, obCoords, obHeight);
        BlockDomainToggle(obID, true);
        AddShadow(overlayTilemap, obCoords, obHeight);
    }


    private void TaxSubject()
    {
    }

    private void BillSubject()
    {
    }

    // Growth Function
    private void GrowObelisk(Vector3Int coords, int height, int obeliskNumber)
    {
        // Define the base tile position
        Vector3Int baseCoords = new Vector3Int(coords.x, coords.y, coords.z + 1);

        // Apply SetTile to its tilemap component
        stacksMap.SetTile(baseCoords, block);

        for (int h = 1; h <= height - 1; h++)
        {
            Vector3Int pillarCoords = new Vector3Int(coords.x, coords.y, h + 1);

            stacksMap.SetTile(pillarCoords, stackBlock);
        }
        var capStoneCoords = new Vector3Int(coords.x, coords.y, height + 1);
        stacksMap.SetTile(capStoneCoords, capStone);
    }
}
