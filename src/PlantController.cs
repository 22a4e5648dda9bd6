/*
 * Gives a plant a random doodle animation and removes it once the ground under it is gone. Start
 * picks the animation and records the plant's cell once; Update checks that cell on the Ground
 * tilemap at z=0 every frame and destroys the plant's GameObject when no tile is there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using DoodleStudio95;


public class PlantController : MonoBehaviour
{
    public List<DoodleAnimationFile> doodles;
    public DoodleAnimationFile selectedDoodle;
    DoodleAnimator animator;
    public Tilemap groundMap;
    public Tilemap stacksMap;
    private Tile thisTile;
    private Vector3Int groundPosition;
    private Vector3Int plantGridPosition;


    void Start()
    {
        // Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 can come
        // up; an empty list throws here.
        selectedDoodle = doodles[Random.Range(0, doodles.Count)];

        animator = GetComponent<DoodleAnimator>();
        animator.ChangeAnimation(selectedDoodle);

        //Grab References
        groundMap = GameObject.Find("Ground").GetComponent<Tilemap>();
        // The cell is fixed here, so a plant that moves later is still judged by its starting
        // cell.
        plantGridPosition = groundMap.WorldToCell(transform.position);
        Vector3Int testPos = new Vector3Int(plantGridPosition.x, plantGridPosition.y, 0);
        Debug.Log("plant at " + plantGridPosition + " has ground at " + testPos + " " + thisTile);
    }

    void Update()
    {
        groundPosition = new Vector3Int(plantGridPosition.x, plantGridPosition.y, 0);
        if (!groundMap.HasTile(groundPosition))
        {
            Debug.Log("There's no ground at location " + groundPosition);
            Destroy(this.gameObject);
            Debug.Log("I think I destroyed " + this.gameObject.name);
        }
    }
}
