/*
 * Drives the mouse cursor every frame: it follows the pointer, picks a cursor sprite and turns
 * left clicks into player actions. Update first asks every registered interactable whether it
 * claims the pointer or blocks work. Unless input is locked, it then sends a click to that
 * interactable, to walking, or to taking or placing a stone, depending on the static workMode
 * flag. A right click or space toggles workMode, and a left click after game over reloads the
 * active scene. The interactable list and the mode flags are static and shared with other scripts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;

public class GridCursor : CursorInteractableMB
{
    public GameObject playerObject;
    private Vector2 playerPosition;
    private Vector3Int playerGridPosition;
    public Tilemap groundMap;
    public Tilemap stackMap;
    public Tilemap navMap;
    private MouseInput mouseInput;
    public GameObject cursorIcon;
    private SpriteRenderer spriteRenderer;
    public Sprite walkSprite;
    public Sprite grabSprite;
    public Sprite buildSprite;
    public Sprite questionSprite;
    public Sprite notAllowedSprite;
    [SerializeField]
    private SpriteRenderer tileHighlight;
    private Sprite[] cursorSpritesOrdered;

    /// <summary>
    /// False means walk mode and true means work (grab/build) mode. NeighborBehavior reads it too,
    /// and being static it keeps its value across a scene reload.
    /// </summary>
    public static bool workMode = false;
    /// <summary>
    /// Set when any interactable claimed the pointer this frame. It is cleared at the start of
    /// every Update and on disable.
    /// </summary>
    public static bool OverridingWalk { get; private set; }
    /// <summary>
    /// Static list, so it is not cleared by a scene reload; destroyed entries are dropped when the
    /// next interactable registers.
    /// </summary>
    private static List<CursorInteractableMB> AllInteractables = new List<CursorInteractableMB>();
    /// <summary>
    /// SetCursorType indexes cursorSpritesOrdered by this enum's value, so the enum order must
    /// match the array built in Awake. Null has no slot in the array and serves as the "no
    /// override" value.
    /// </summary>
    public enum CursorType
    {
        Arrow,
        Walk,
        Grab,
        Build,
        Question,
        NotAllowed,
        Null,
    }
    private void Awake()
    {
        mouseInput = new MouseInput();
        // Arrow maps to the null slot; SetCursorType also hides the renderer for Arrow.
        cursorSpritesOrdered = new Sprite[]
        {
            null,
            walkSprite,
            grabSprite,
            buildSprite,
            questionSprite,
            notAllowedSprite
        };
        // Unparenting the highlight keeps it from moving with the cursor, which is repositioned
        // every frame.
        tileHighlight.transform.parent = null;
        tileHighlight.gameObject.SetActive(false);
        // The cursor registers itself, so Update's loop also reads the base-class answers for it:
        // no override and no block.
        RegisterInteractable(this);
    }
    void OnEnable()
    {
        mouseInput.Enable();
    }
    void OnDisable()
    {
        // Clearing the flag here keeps other scripts from reading a stale override while the
        // cursor is inactive.
        GridCursor.OverridingWalk = false;
        mouseInput.Disable();
    }

    void Start()    {
        // SetCursorType depends on this renderer. Start runs before the first Update, so it is
        // assigned in time.
        spriteRenderer = cursorIcon.GetComponent<SpriteRenderer>();  
    }

    private void SetCursorType(CursorType cursorType)
    {
        // For example, CursorType.Grab has value 2, which selects grabSprite.
        spriteRenderer.sprite = cursorSpritesOrdered[(int)cursorType];
        spriteRenderer.enabled = !(cursorType == CursorType.Arrow);
    }

    private void hardRestartGame()
    {
        // Reloading the active scene by name restarts the level. Static fields such as workMode
        // and AllInteractables are not reset by the reload.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void Update()
    {
        playerPosition = playerObject.transform.position;
        playerGridPosition = groundMap.WorldToCell(playerPosition);
        Vector2 mousePos = mouseInput.Mouse.MousePosition.ReadValue<Vector2>();
        Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePos);
        Vector3Int mouseGridPos = groundMap.WorldToCell(mouseWorldPos);
        // Clicks come from the current mouse device, while the position comes from the MouseInput
        // actions.
        bool leftClick = UnityEngine.InputSystem.Mouse.current.leftButton.wasPressedThisFrame;
        bool rightClick = UnityEngine.InputSystem.Mouse.current.rightButton.wasPressedThisFrame;
        CursorType currentCursorType = CursorType.Arrow;
        // Places the cursor at the exact pointer for now; it is snapped to the hovered cell's
        // origin near the end of Update.
        transform.position = mouseWorldPos;
        
        // Handle Interactables with colliders here
        CursorInteractableMB interactableWithCursorOnIt = null;
        
        GridCursor.OverridingWalk = false;
        bool blockedWork = false;
        // Every interactable is checked. If several claim the pointer, the last one in list order
        // becomes the click target, and a later sprite override replaces an earlier one.
        foreach(var ci in AllInteractables)
        {
            // First iteration: interactable behavior
            CursorType overrideCursorSprite = CursorType.Null;
            if (ci.hasInteractionThatOverridesWalkOrWorkAtCurrentMousePos(ref overrideCursorSprite))
            {
                interactableWithCursorOnIt = ci;
                OverridingWalk = true;
                // A claim without its own sprite falls back to the question-mark cursor.
                if (overrideCursorSprite == CursorType.Null)
                {
                    currentCursorType = CursorType.Question;
                }
            }
            // A sprite override is applied even when the interactable does not claim the click.
            if (overrideCursorSprite != CursorType.Null)
            {
                currentCursorType = overrideCursorSprite;
            }
            if (ci.blocksWorkAtCurrentMousePos())
            {
                blockedWork = true;
            }
        }


        bool readyForWalk = !(workMode);
        // Hide the tile highlight
        tileHighlight.gameObject.SetActive(false);
        // While input is locked no click acts here. The cursor stays Arrow unless an interactable
        // set a sprite, and the mode toggle and restart below still run.
        if (!PlayerController.inputLock)
        {
            // Start of main input
            if (interactableWithCursorOnIt != null)
            {
                if (leftClick) { interactableWithCursorOnIt.doInteraction(); }
            }
            else
            {
                if (readyForWalk) { // Second Iteration: Select Button is not pressed, walking
                    Tile groundTile = groundMap.GetTile<Tile>(mouseGridPos);
                    Tile navTile = navMap.GetTile<Tile>(mouseGridPos);
                    // A cell is walkable when it has a ground tile and no nav-map tile at the same
                    // position.
                    if (groundTile != null && navTile == null)
                    {
                        // Check if player can walk to destination
                        currentCursorType = CursorType.Walk;
                        spriteRenderer.enabled = true;
                        if (leftClick) { PlayerController.Instance.MouseLeftClick(); }
                    }
                }
                else if (blockedWork)
                {
                    // A blocking interactable shows NotAllowed and skips the grab/build branch,
                    // including its click handling.
                    currentCursorType = CursorType.NotAllowed;
                }
                else { // Player is ready for work

                    // Third Iteration: Select Button is not pressed,
                        // lift: is there a block/column in the highlighted tile?
                        // place: is there an un-filled column on the highlighted or neighboring tiles?
                    // Check for free standing nearest block or, if player has block, free standing column on own tile or immediately proximate tiles.

                    if (playerObject.GetComponent<PlayerController>().hasBlock)
                    {
                        Tile groundTile = groundMap.GetTile<Tile>(mouseGridPos);

                        // Use the adapted mouse position
                        Vector3Int aboveMousePos3 = new Vector3Int(mouseGridPos.x, mouseGridPos.y, 1);
                        // Building checks the stack layer at z = 1 of the hovered cell.
                        Tile aboveMouseTile = stackMap.GetTile<Tile>(aboveMousePos3);
                        // This neighbour count is used only when the hovered cell has no ground
                        // tile.
                        bool proximateTilesAreValidToBuild = GridFunctions.Instance.hasAtLeastTwoNeighbors(mouseGridPos);

                        if (groundTile != null)
                        {
                            if (aboveMouseTile == null)
                            {
                                // Build is offered on ground with an empty z = 1 slot, or on an
                                // empty cell with at least two ground neighbours.
                                currentCursorType = CursorType.Build;
                            }
                            else
                            {
                                currentCursorType = CursorType.NotAllowed;
                            }
                        }
                        else if (proximateTilesAreValidToBuild)
                        {
                            currentCursorType = CursorType.Build;
                        }
                        else
                        {
                            currentCursorType = CursorType.NotAllowed;
                        }
                      }
                    else
                    {
                        // Grabbing checks the stack layer at z = 2; a tile there shows NotAllowed.
                        Vector3Int aboveMousePos3 = new Vector3Int(mouseGridPos.x, mouseGridPos.y, 2);
                        Tile aboveMouseTile = stackMap.GetTile<Tile>(aboveMousePos3);

                        if (aboveMouseTile == null)
                        {
                            currentCursorType = CursorType.Grab;
                        }
                        else
                        {
                            currentCursorType = CursorType.NotAllowed;
                        }
                    }

                    

                    // The click is handled here whichever sprite was chosen above.
                    if (leftClick)
                    {
                        // If adjacent to selected square:
                        if (PlayerController.Instance.isAdjacent(mouseGridPos))
                        {
                            // An adjacent cell gets an immediate take-or-place. Any other cell
                            // sends the player walking toward the world point.
                            PlayerController.Instance.takeOrPlaceStone(mouseGridPos);
                        }
                        // Otherwise walk to the selected square.
                        else
                        {
                            PlayerController.Instance.walkToAndTakeSpace(mouseWorldPos);
                        }
                    }
                }
            }
            // End of main input from player
        }
        // The sprite is applied once, after all the decisions above.
        SetCursorType(currentCursorType);
        // Snaps the cursor object to the origin of the hovered cell.
        transform.position = groundMap.CellToWorld(mouseGridPos);
        // The mode toggle runs even while input is locked.
        if (rightClick || Keyboard.current.spaceKey.wasPressedThisFrame) {
            workMode = !(workMode);
        }

        // The restart check does not depend on the input lock.
        if (leftClick && GameController.gameOver) {
            hardRestartGame();
        }
    }

    /// <summary>
    /// Returns whether the hovered cell has a ground tile. It also snaps the cursor to that cell as
    /// a side effect.
    /// </summary>
    private bool walkableSquareHovered()
    {
        Vector2 mousePos = mouseInput.Mouse.MousePosition.ReadValue<Vector2>();
        Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePos);
        Vector3Int mouseGridPos = groundMap.WorldToCell(mouseWorldPos);

        bool hovered = false;
        if (groundMap.GetTile<Tile>(mouseGridPos) != null)
        {
            hovered = true;
        }
        else{
            hovered = false;
        }

        transform.position = groundMap.CellToWorld(mouseGridPos);
        return hovered;
    }
    public static void RegisterInteractable(CursorInteractableMB ci)
    {
        // Destroyed Unity objects compare equal to null, so entries left from an earlier scene
        // load are removed before adding. Registering the same instance twice leaves two entries.
        AllInteractables.RemoveAll(registered => registered == null);
        AllInteractables.Add(ci);
    }
}
