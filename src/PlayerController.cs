using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using DoodleStudio95;


/// <summary>
/// Moves the player cell by cell over groundMap along SimplePF2D paths. Stones are taken from or
/// put on stackMap (stack levels z 1 and 2) or groundMap holes, and every tile change is mirrored
/// into the pathfinding grid. The fall starts as soon as the player's cell has no ground tile.
/// </summary>
public class PlayerController : MonoBehaviour
{

    private SimplePathFinding2D pathfindingGrid;
    private Vector3Int playerGridPosition;

    public Tile block;                              //prefab block to place / spawn when picking up
    public Tile groundHighlight;                    // tile for highlighting ground
        
    public bool hasBlock;                           // true if player has block / stone | determins actions on left click
    
    public Tilemap stackMap;
    public Tilemap navMap;
    
    public AudioClip stoneGetSound;                 // audio clip to play when player picks up the stone
    public AudioClip stonePutSound;                 // audio clip to play when player places the stone
    public AudioClip windSound;                     // audio clip to play when player falls of the map
    public AudioClip nopeSound;                     // audio clip to play when player denies action
    public AudioClip footstepSound;                 // audio clip to play loop when player is walking

    private AudioSource footstepAudioSource;        // audio source for footsteps


    public bool haveReachedDestination { get; private set; } // to make checks when player can take or place the stone

    private MouseInput mouseInput;                  // generated input actions for the mouse

    public Tilemap groundMap;                       // reference to ground tile map
    private Rigidbody2D rb;                         // reference to rb for movement
    private Vector3 destination;                    // destination of walking animation target
    private Vector3 nextPoint;                      // next point in A* path

    private SimplePF2D.Path pathfinder;             // path object for A* path

    private int movementpenalty;                    // movementpenalty for large objects!

    //STUFF for Animation start
    public DoodleAnimationFile animFrontRight;       // animation for walking direction (Down Right)
    public DoodleAnimationFile animBackRight;        // animation for walking direction (Up Right)
    private bool isStationary = true;               // true if no movement should occure

    /// <summary>
    /// Static, so it is shared by all instances and outlives scene reloads; Start resets it to 0.
    /// </summary>
    public static int playerDebt;                   // gloabal static variable for how much debt player has

    public GameObject hud;
    public Text debtText;

    public Sprite hudHasStone;
    public Sprite hudNoStone;


    public GameObject pivotObject;                  // reference for walking animation
    private SpriteRenderer spriteRenderer;                  // reference to player sprite Renderer for walking animation flip
    private SpriteRenderer blockSpriteRenderer;                  // reference to block sprite Renderer for layering
    public GameObject shadow;                  // reference to the player's shadow
    private SpriteRenderer shadowRenderer;

    public AudioSource audioSource;                 // reference for player audiosource

    public bool falling;                            // check if player has reached death or falling stage to lock player into falling

    public List<int> agreements = new List<int>();
    public List<int> delinquents = new List<int>();


    //STUFF for Animation end

    public static bool inputLock;                   // true if input should be blocked

    //player movement speed
    [SerializeField] float movementSpeed;

    //Singleton
    public static PlayerController Instance;

    /// <summary>
    /// A second instance logs an error but still takes over Instance; the last Awake wins.
    /// </summary>
    private void Awake()
    {
        //singleton
        if (Instance != null)
        {
            Debug.LogError("Multiple players! something is wrong");
        }
        Instance = this;

        // Created here because OnEnable runs before Start and already calls Enable on it.
        mouseInput = new MouseInput();
        
    }



    private void OnDestroy()
    {
        // Only the registered instance clears Instance, so destroying a duplicate keeps the live
        // reference.
        if (Instance == this)
        {
            Instance = null;
        }
    }


    private void OnEnable()                         // enables the mouse input actions
    {
        mouseInput.Enable();
    }

    private void OnDisable()                        // disables the mouse input actions
    {
        mouseInput.Disable();
    }

    private void Start()
    {

        playerDebt = 0;
        changeDebt(0);

        spriteRenderer = pivotObject.GetComponent<SpriteRenderer>();
        blockSpriteRenderer = GetComponent<SpriteRenderer>();
        shadowRenderer = shadow.GetComponent<SpriteRenderer>();
        destination = transform.position;
        pathfindingGrid = GameObject.Find("Grid").GetComponent<SimplePathFinding2D>();
        pathfinder = new SimplePF2D.Path(pathfindingGrid);
        rb = GetComponent<Rigidbody2D>();
        nextPoint = Vector3.zero;

        audioSource = GetComponent<AudioSource>();

        falling = false;

        // A separate source, so the looping footsteps can be stopped without cutting PlayOneShot
        // clips on audioSource.
        footstepAudioSource = gameObject.AddComponent<AudioSource>();
        footstepAudioSource.playOnAwake = false;
        footstepAudioSource.clip = footstepSound;
        footstepAudioSource.loop = true;
        footstepAudioSource.Stop();

        
    }

    public void ToggleInputLock()                               // use it for building mode or build a "build" object that can lock  the inputs
    {
        if (!inputLock)
        {
            inputLock = true;
        }
        else
        {
            inputLock = false;
        }
    }

    /// <summary>
    /// Replaces the debt rather than adding to it, and refreshes debtText.
    /// </summary>
    public void changeDebt(int amount)
    {
        playerDebt = amount;
        debtText.text = playerDebt.ToString();
    }

    // STUFF for Patronage

    public void MarkDebtsDelinquent()
    {
        // Adds every agreement ID on each call, so two calls list an ID twice; MakePayment removes
        // only one occurrence per call.
        foreach(int j in agreements)
        {
            delinquents.Add(j);
        }
    }

    // When an obelisk is interacted with, call this method
    public void MakePayment(int obeliskID)
    {
        delinquents.Remove(obeliskID);
    }



    /// <summary>
    /// Only the top stone can be taken: a level-2 stone refuses with nopeSound. With a level-1
    /// stone, removing it frees the nav tile. With none, the ground tile itself is taken and the
    /// resulting hole is marked blocked. Nothing happens on a hole or while already holding a stone.
    /// </summary>
    public void getBlock(Vector3Int gridPosition)               // called for picking up a block
    {
        if (hasBlock == false)
        {

            Vector3Int targetTileStack1 = new Vector3Int(gridPosition.x, gridPosition.y, 1);
            Vector3Int targetTileStack2 = new Vector3Int(gridPosition.x, gridPosition.y, 2);



            if (!stackMap.HasTile(targetTileStack2))                                 //check for a block on stack level 2.
            {                                                                 //if no block on stack level  2 ...

                if (stackMap.HasTile(targetTileStack1))                               //check for a block on stack level 1.
                {                                                               //if yes block on stack level 1 ... 
                    stackMap.SetTile(targetTileStack1, null);                       // remove block from tile
                    audioSource.PlayOneShot(stoneGetSound);                         // play the sound of avatar picking up block   
                    pathfindingGrid.SetNavTileBlocked(gridPosition, false);
                    toggleUIBlock();                                                // togle block flag in inventory

                }
                else if (groundMap.HasTile(gridPosition))
                {                                                               //if no block on stack level 1
                    groundMap.SetTile(gridPosition, null);                          // remove block from tile
                    audioSource.PlayOneShot(stoneGetSound);                         // play the sound of avatar picking up block  
                    pathfindingGrid.SetNavTileBlocked(gridPosition, true); 
                    toggleUIBlock();                                                // togle block flag in inventory
                }
                
            }
            else
            {
                audioSource.PlayOneShot(nopeSound);

            }
           
            
        }
    }

    

    /// <summary>
    /// Adjacent means both axis differences are at most 1, so the player's own cell counts too.
    /// Player (3,4) gives true for (4,5) and false for (5,4). Relies on playerGridPosition cached
    /// by MouseLeftClick or FixedUpdate.
    /// </summary>
    public bool isAdjacent(Vector3Int mouseGridPosition)
    {
        if ((playerGridPosition.x - mouseGridPosition.x < -1) || (playerGridPosition.x - mouseGridPosition.x > 1))
            return false;
        if ((playerGridPosition.y - mouseGridPosition.y < -1) || (playerGridPosition.y - mouseGridPosition.y > 1))
            return false;
        return true;
    }

    public void walkToAndTakeSpace(Vector2 mouseWorldPosition)
    {
        GridCursor.workMode = false;
        StartCoroutine(walkToAndTakeSpaceRoutine(mouseWorldPosition));
    }

    IEnumerator walkToAndTakeSpaceRoutine(Vector2 worldDestination)                                          // IEnumerator called with StartCoroutine
    {                                   // walk to location where player is going to take block from
        Vector3Int gridDestination = groundMap.WorldToCell(worldDestination);
       
        // find a safe place to step on
        List<Vector3Int> neigh = GridFunctions.Instance.getNeighbors(gridDestination);
        
        bool foundTile = false;
        foreach (Vector3Int n in neigh)
        {
            Vector3Int stack1 = new Vector3Int(n.x, n.y, 1);
            if(!stackMap.HasTile(stack1) && groundMap.HasTile(n) && !foundTile)
            {
                Debug.Log("I think that " + n + " Is safe to step on");
                gridDestination = n;
                foundTile = true;
            }
        }

        walkToLocation(gridDestination);

        while (!haveReachedDestination) yield return null;

        // if standing on same position
        if (groundMap.WorldToCell(transform.position) == gridDestination)
        {
            yield return new WaitForSeconds(.15f);
            // The original clicked position is passed on, not the cell stepped onto.
            takeOrPlaceStone(worldDestination);
        }
    }

    /// <summary>
    /// Without a held stone this does nothing. Otherwise the stone goes on stack level 1 and the
    /// cell is marked blocked for pathfinding.
    /// </summary>
    public void putBlock(Vector3Int gridPosition)                // called for putting a block on stack
    {
        Vector3Int groundGridPosition = gridPosition;
        gridPosition.z = 1;

        if (hasBlock)
        {
            stackMap.SetTile(gridPosition, block);
            audioSource.PlayOneShot(stonePutSound);
            toggleUIBlock();
            pathfindingGrid.SetNavTileBlocked(groundGridPosition, true);
        }
    }

    /// <summary>
    /// Fills the hole on groundMap at z 0, then unblocks the nav cell and clears its navMap tile.
    /// </summary>
    public void putGround(Vector3Int gridPosition)                // place block on a hole 
    {
        Vector3Int navGridPosition = gridPosition;
        gridPosition.z = 0;

        if (hasBlock)
        {
            groundMap.SetTile(gridPosition, block);
            audioSource.PlayOneShot(stonePutSound);
            toggleUIBlock();
            pathfindingGrid.SetNavTileBlocked(navGridPosition, false);
            navMap.SetTile(navGridPosition, null);
        }
    }

    

    
    /// <summary>
    /// Flips hasBlock, the HUD sprite and the carried-stone sprite together; call it exactly once
    /// per pickup or placement to keep them in step.
    /// </summary>
    public void toggleUIBlock()                 // turn on | off Holding Stone Sprite at the bottom left of the screen
    {
        SpriteRenderer blockRenderer = GetComponent<SpriteRenderer>();
        if(hasBlock == false)
        {
            hasBlock = true;
            hud.GetComponent<Image>().sprite = hudHasStone;
            blockRenderer.enabled = true;
        }
        else
        {
            hasBlock = false;
            hud.GetComponent<Image>().sprite = hudNoStone;
            blockRenderer.enabled = false;
        }
    }

   
    

    IEnumerator flipWalkingSprite(Vector3 destination)                                          // IEnumerator called with StartCoroutine
    {
        // Cleared first so a waiting routine can't see the previous walk's arrival as this one's.
        haveReachedDestination = false;
        DoodleAnimator anim = pivotObject.GetComponent<DoodleAnimator>();

        //flip Y axis
        if (transform.position.y < destination.y)
        {

            anim.ChangeAnimation(animBackRight);
        }
        else
        {
            anim.ChangeAnimation(animFrontRight);
        }

        //flip X axis
        if (transform.position.x < destination.x)
        {
            spriteRenderer.flipX = false;
        }
        else
        {
            spriteRenderer.flipX = true;
        }

        bool suceeded = pathfinder.CreatePath(transform.position, destination, false, true, 0);
        if(suceeded == false)
        {
            pathfinder.Reset();
            haveReachedDestination = false;
        }
        // Path generation may span several frames; only a successful request is waited on.
        while (suceeded && !pathfinder.IsGenerated())
            yield return null;

        // Paths longer than 15 units are reset, so the player stays where it is and
        // haveReachedDestination stays false.
        if(getTotalPathLength() > 15)
        {
            Debug.Log("Path request too far!!!");
            pathfinder.Reset();
        }
    }

    /// <summary>
    /// Sums the distances between listed path points, every step included; fewer than 2 points gives 0.
    /// </summary>
    private float getTotalPathLength()
    {
        float total = 0.0f;
        List<Vector3Int> pathPoints = pathfinder.GetPathPointList();
        
        for(int i = 0; i+1 < pathPoints.Count; i++)
        {

            total += (pathPoints[i + 1] - pathPoints[i]).magnitude;
        }

        return total;
    }

    public void MouseLeftClick()                                    // called from the input system as a unity event
    {
        // for double checking we are inside the map aria
        Vector2 mouseScreenPosition = mouseInput.Mouse.MousePosition.ReadValue<Vector2>();
        Vector2 mouseWorldPosition = Camera.main.ScreenToWorldPoint(mouseScreenPosition);

        // Cached before walking, for isAdjacent and the own-cell check in takeOrPlaceStone.
        playerGridPosition = groundMap.WorldToCell(transform.position);         // cashe player postion

        Vector3Int mouseGridPosition = groundMap.WorldToCell(mouseWorldPosition);

        // Walks only when input isn't locked, the clicked cell has ground, and GridCursor isn't
        // overriding the walk.
        if (!inputLock && groundMap.HasTile(mouseGridPosition) && GridCursor.OverridingWalk==false)
        {   
            walkToLocation(mouseWorldPosition);            
        }
    }


    public void walkToLocation(Vector2 mouseWorldPosition)
    {
        Vector3Int mouseGridPosition = groundMap.WorldToCell(mouseWorldPosition);
        walkToLocation(mouseGridPosition);
    }
    public void walkToLocation(Vector3Int mouseGridPosition)                               //set destination to selection
    {
        // Destination is the world position CellToWorld returns for the cell; FixedUpdate keeps
        // walking while farther than 0.1 from it.
        destination = groundMap.CellToWorld(mouseGridPosition);
        StartCoroutine(flipWalkingSprite(destination));                                     // flip sprite and request path

        // walking itself happens in FixedUpdate() along the generated path
    }

    public void takeOrPlaceStone(Vector2 mouseWorldPosition)
    {
        Vector3Int mouseGridPosition = groundMap.WorldToCell(mouseWorldPosition);
        takeOrPlaceStone(mouseGridPosition);
    }
    /// <summary>
    /// Holding a stone: refuse on the player's own cell, stack at level 1 on ground with no stones,
    /// fill a hole with more than one getNeighbors entry, otherwise refuse. Empty hand: getBlock
    /// decides.
    /// </summary>
    public void takeOrPlaceStone(Vector3Int mouseGridPosition)                                   // called once the player has reached the target
    {
        /*
         * Take or put block function intersection truth table!
         * 
         * Case 1: Mouse Block 0 | Hand Full:
         *      targeted tile and back wall tile are empty
         *          move to target tile
         *          put block
         *      
         * Case 2: Mouse Block 0 | Hand Empty:
         *      do nothing 
         *      
         * Case 3: Mouse Block 1 | Hand Empty:
         *      walk to and pick up block from top level ||| setting block to not interactevble
         *      
         * Case 4: Mouse Block 1 | Hand Full:
         *      walk to end to side of it
         *      put block on the top level of the targeted tile
         *      
         * Case 5: Mouse Block 2 | Hand Empty:
         *      walk to and get block from lower level 
         *      
         * Case 6: Mouse Block 2 | Hand Full:
         *      do not allow event input if Block 2 is sellected
         */



        // Case 1|4 Mouse Block 0 | Hand Full
        if (hasBlock == true)
        {
            if(playerGridPosition == mouseGridPosition)
            {
                audioSource.PlayOneShot(nopeSound);
                return;
            }

            // tally - neighbors of the targeted tile
            List<Vector3Int> neighbors = GridFunctions.Instance.getNeighbors(mouseGridPosition);
            bool twoNeighbors = false;
            if (neighbors.Count > 1)
            {
                twoNeighbors = true;
                
            }

            // tally - calulate tiles
            Vector3Int targetTileStack1 = new Vector3Int(mouseGridPosition.x, mouseGridPosition.y, 1);
            Vector3Int targetTileStack2 = new Vector3Int(mouseGridPosition.x, mouseGridPosition.y, 2);

            // fill in the hole or pole
            if (groundMap.HasTile(mouseGridPosition) && !stackMap.HasTile(targetTileStack1) && !stackMap.HasTile(targetTileStack2))
            {
                Debug.LogError("there are no tiles at " + targetTileStack1 + ", " + targetTileStack2);
                putBlock(targetTileStack1);
            }
            else if (!groundMap.HasTile(mouseGridPosition) && twoNeighbors == true)
            {
                Debug.LogError("there's two ground connections at " + mouseGridPosition);
                putGround(mouseGridPosition);
            }
            else
            {
                audioSource.PlayOneShot(nopeSound);
            }
        }
        else
        {
            getBlock(mouseGridPosition);
        }

    }

   

    /// <summary>
    /// falling is set first so no second coroutine starts. Disabling the collider and raising
    /// gravity lets the body drop; sort order -1 draws it behind the map. gameOver is set after 4
    /// seconds.
    /// </summary>
    IEnumerator waitDeath()
    {
        Debug.Log("Started Coroutine at timestamp : " + Time.time);
        falling = true;
        GetComponent<EdgeCollider2D>().enabled = false;
        spriteRenderer.flipY = true;
        rb.gravityScale = 20;
        spriteRenderer.sortingOrder = -1;
        blockSpriteRenderer.sortingOrder = -1;
        pivotObject.transform.position = new Vector3(pivotObject.transform.position.x, pivotObject.transform.position.y, 0);
        shadowRenderer.enabled = false;
        audioSource.PlayOneShot(windSound, 1);

        yield return new WaitForSeconds(4);
        Death();

        Debug.Log("Finished Coroutine at timestamp : " + Time.time);
    }

    void hardRestartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void Death() //called when player falls or walks off the game map
    {
        GameController.gameOver = true;
    }

    private void FixedUpdate()                                      // called before any physics are updated, or Update() - so works pretty good with input for player movement 
    {
        // check if player is standing on a cell on the ground
        playerGridPosition = groundMap.WorldToCell(transform.position);

        // The falling check keeps this from starting a new waitDeath coroutine on every physics
        // step while the body is already dropping.
        if (!groundMap.HasTile(playerGridPosition) && !falling)
        {
            StartCoroutine(waitDeath());
        }

        // check if there is a path to walk on 
        // Walking state
        float distance = Vector3.Distance(transform.position, destination);
        // The walk counts as finished within 0.1 of destination, independent of the path state.
        bool walking = (distance > .1f);

        if (walking)                                            // is there a movement needs to occure
        {

            if (pathfinder.IsGenerated())                       // checks if path is valid
            {
                 
                // isStationary means "between waypoints": a new velocity is only set once the
                // previous waypoint has been reached.
                if (isStationary)                               // checks if character is playing walking animation
                {

                    if (pathfinder.GetNextPoint(ref nextPoint)) // get the next path cell location
                    {

                        
                        
                        rb.velocity = nextPoint - transform.position;           // move from curent position to new location
                                                                                // steps should be equal sizes: so normalize the velocity
                        rb.velocity = rb.velocity.normalized;
                        rb.velocity *= movementSpeed;                           // speed up or down
                                
                        isStationary = false;
                    }
                    else
                    {
                        // An exhausted path is the only place haveReachedDestination becomes true,
                        // which releases walkToAndTakeSpaceRoutine.
                        haveReachedDestination = true;
                        rb.velocity = Vector3.zero;
                        isStationary = true;
                    }

                }
                else if ((nextPoint - transform.position).magnitude <= 0.2f)    //stand still if distance between next point and player smaller then threshold
                {                                                                
                    rb.velocity = Vector3.zero;
                    isStationary = true;                                // playing for progressing to new destination point
                }
            }
            else                                            // path is not valid
            {
                rb.velocity = Vector3.zero;
                isStationary = true;
            }
        }

        // footstep audio
        bool shouldPlayFootsteps = walking && !isStationary && !falling;
        // Only switches on a change, so the looping clip isn't restarted every physics step.
        if (footstepAudioSource.isPlaying != shouldPlayFootsteps)
        {
            if (shouldPlayFootsteps)
            {
                footstepAudioSource.Play();
            }
            else
            {
                footstepAudioSource.Stop();
            }
        }

    }



}
