/*
 * Moves a Rigidbody2D along a grid path toward the clicked mouse point. Update only records the
 * click, and FixedUpdate builds a path from the current position to that world point. While
 * stationary, it takes the next path point and sets a constant-speed velocity toward it. Within
 * 0.2 units of that point it stops and becomes stationary, so the next physics step fetches the
 * following point. With no generated path it stays still.
 */
using UnityEngine;

public class Peter : MonoBehaviour
{

    public GameObject navGrid;
    private SimplePF2D.Path path;
    private Rigidbody2D rb;
    private Vector3 nextPoint;

    public bool useDiagonal;

    private float speed = 5f;
    private bool isStationary = true;
    private bool clicked;

    // Use this for initialization
    void Start()
    {
        // With no grid assigned in the inspector, it uses the object named "Grid".
        if (navGrid == null)
        {
            path = new SimplePF2D.Path(GameObject.Find("Grid").GetComponent<SimplePathFinding2D>());
        }
        else
        {
            path = new SimplePF2D.Path(navGrid.GetComponent<SimplePathFinding2D>());
        }
        rb = GetComponent<Rigidbody2D>();
        nextPoint = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        // Kept for the next physics step, since a frame may run none and the click lasts one frame.
        if (Input.GetMouseButtonDown(0)) clicked = true;
    }

    void FixedUpdate()
    {
        if (clicked)
        {
            clicked = false;
            Vector3 mpos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mpos.z = 0.0f;
            path.CreatePath(transform.position, mpos, useDiagonal, true, 0);
        }

        if (path.IsGenerated())
        {
            if (isStationary)
            {
                if (path.GetNextPoint(ref nextPoint))
                {
                    // The offset is normalized and then scaled, so speed stays 5 at any distance;
                    // for example, (3,4) becomes (0.6,0.8) and then (3,4).
                    rb.velocity = nextPoint - transform.position;
                    rb.velocity = rb.velocity.normalized;
                    rb.velocity *= speed;
                    isStationary = false;
                }
                else
                {
                    // No points are left, so the path is finished.
                    rb.velocity = Vector3.zero;
                    isStationary = true;
                }
            }
            else if ((nextPoint - transform.position).magnitude <= 0.2f)
            {
                // Halting here makes the next step request the following point.
                rb.velocity = Vector3.zero;
                isStationary = true;
            }
        }
        else
        {
            rb.velocity = Vector3.zero;
            isStationary = true;
        }
    }
}
