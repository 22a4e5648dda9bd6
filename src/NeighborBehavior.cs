/*
 * Controls a character that talks to the player and falls once the ground under it is gone. Each
 * frame it looks for a ground tile at its cell at z = 0. Without one, it disables its collider,
 * flips its sprite, raises gravity and hides its shadow, and once it drops below y = -100 it
 * destroys itself. When the player enters its trigger, it plays a pitched lament and shows the
 * word bubble with message. In walk mode it claims the cursor, and a click sends the player to the
 * cell below it.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class NeighborBehavior : CursorInteractableMB
{
    public Tilemap groundMap;
    private Rigidbody2D rb;
    private Vector3Int neighborGridPosition;
    private SpriteRenderer spriteRenderer;
    public GameObject shadow;
    private SpriteRenderer shadowRenderer;

    private bool falling;
    public string message;
    public GameObject wordBubble;
    public GameObject bubbleMessage;
    public Animator bubbleAnimator;
    public AudioSource audioSource;
    public AudioClip lamentSound;
    // Start is called before the first frame update
    void Start()
    {
        rb = this.GetComponent<Rigidbody2D>();
        falling = false;
        spriteRenderer = this.GetComponent<SpriteRenderer>();
        shadowRenderer = shadow.GetComponent<SpriteRenderer>(); 
        // The Inspector value is replaced by the word bubble's own Animator.
        bubbleAnimator = wordBubble.GetComponent<Animator>();
        GridCursor.RegisterInteractable(this);
        // Any AudioSource assigned in the Inspector is replaced by this object's own.
        audioSource = this.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        neighborGridPosition = groundMap.WorldToCell(this.transform.position);
        Debug.Log("The neighbor thinks it's at location " + neighborGridPosition);

        Vector3Int groundPosition = new Vector3Int(neighborGridPosition.x, neighborGridPosition.y, 0);
        // The falling flag makes fall run only once.
        if (!groundMap.HasTile(groundPosition) && !falling) {
            Debug.Log("There's no ground at location " + groundPosition);
            fall();
        }

        if (this.transform.position.y < -100)
        {
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D target)
    {
        Debug.Log("Neighbor met something");
        if (target.GetComponent<PlayerController>() != null)
        {
            Debug.Log("Neighbor met the player!");
            wordBubble.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 1, 1);
            // A random pitch between 0.6 and 0.9 varies each lament.
            audioSource.pitch = UnityEngine.Random.Range(0.6f, 0.9f);
            audioSource.PlayOneShot(lamentSound);

            
            bubbleAnimator.SetTrigger("bubbleIn");
            wordBubble.SetActive(true);
            bubbleMessage.SetActive(true);
            bubbleMessage.GetComponent<Text>().text = message;
            bubbleMessage.GetComponent<Text>().enabled = true;
            
        }
    }

    void OnTriggerExit2D(Collider2D target)
    {
        // This runs for any collider that leaves, not only the player.
        bubbleAnimator.SetTrigger("bubbleOut");
        bubbleMessage.GetComponent<Text>().text = " ";
    }

    void fall()
    {
        this.GetComponent<Collider2D>().enabled = false;
        spriteRenderer.flipY = true;
        // Gravity 20 pulls the body down until the y < -100 check in Update destroys it.
        rb.gravityScale = 20;
        spriteRenderer.sortingOrder = -1;
        // The z coordinate is reset to 0 while x and y are kept.
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0);
        shadowRenderer.enabled = false;
        falling = true;
    }

    public override bool hasInteractionThatOverridesWalkOrWorkAtCurrentMousePos(ref GridCursor.CursorType overrideCursorSprite)
    {
        // The method claims the pointer only in walk mode and leaves overrideCursorSprite
        // unchanged, so GridCursor shows the Question cursor.
        if (interactionCollidersHovered() && !GridCursor.workMode) 
        { 
            return true; 
        }
        return false;
    }

    public override void doInteraction()
    {
        Debug.LogError("clicked the black cloak");
        Vector3Int destination = PlayerController.Instance.groundMap.WorldToCell(this.transform.position);
        // The destination is the cell directly below this character in y.
        destination.y--;

        PlayerController.Instance.walkToLocation(destination);
    }
}
