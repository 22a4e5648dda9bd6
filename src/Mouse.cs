using UnityEngine;

/// <summary>
/// Each left click requests a path from the world origin to the clicked point.
/// </summary>
public class Mouse : MonoBehaviour
{

    private SimplePF2D.Path path;

    // Use this for initialization
    void Start()
    {
        SimplePathFinding2D navGrid = GameObject.Find("Grid").GetComponent<SimplePathFinding2D>();
        path = new SimplePF2D.Path(navGrid);
    }

    // Update is called once per frame
    void Update()
    {
        // If left click
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mpos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // ScreenToWorldPoint returns the camera's z, so it is flattened to the map plane.
            mpos.z = 0.0f;
            path.CreatePath(new Vector3(0, 0, 0), mpos, true, true, 0);
        }
    }
}
