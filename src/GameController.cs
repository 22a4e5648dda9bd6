/*
 * Builds the level from the ground tilemap at Start and watches for game over. Start scans the
 * ground cells and marks every empty cell as a navigation blocker. Each "foundation_block" tile
 * also becomes a blocker and gets an obelisk with a random height and a sequential ID starting at
 * 1. GrowObelisk spawns the obelisk prefab, fills its controller with a generated name, ID,
 * height, cell and domain tile, and stacks base, pillar and capstone tiles on the stacks map.
 * Update sets the static gameOver flag once the player drops below y = -40 and then shows the
 * game-over screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across a scene reload; Start resets it to false.
    /// </summary>
    public static bool gameOver;

    public GameObject gameOverScreen;

    Grid grid;

    public Tilemap groundMap;
    public Tilemap stacksMap;
    public Tilemap overlayMap;
    public Tilemap navMap;

    public Tile block;
    public Tile stackBlock;
    public Tile capstone;
    public Tile pathStop;

    public Tile[] domainPatterns;

    Tile defaultPattern;

    public GameObject obelisk;

    /// <summary>
    /// Counts up once per obelisk grown, starting from its Inspector value.
    /// </summary>
    public int numberOfObelisks;

    public GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        gameOver = false;
        // The obelisks of a scene before a reload are destroyed; only this scene's register again.
        ObeliskManager.AllObelisks.Clear();
        gameOverScreen.SetActive(false);

        // IDs are handed out in scan order, with x in the outer loop and y in the inner loop. The
        // foundation with the lowest x (and then lowest y) gets 1.
        int obeliskID = 1;

        // domainPatterns must hold at least one tile, both here and in GrowObelisk.
        defaultPattern = domainPatterns[0];

        // Scans from -size, or the origin if lower, to size-1, or the map's far edge if higher, on
        // each axis, a range wider than the map size so cells left of or below the origin are covered.
        for (int x = Math.Min(-groundMap.size.x, groundMap.origin.x); x < Math.Max(groundMap.size.x, groundMap.origin.x + groundMap.size.x); x++)
        {
            for (int y = Math.Min(-groundMap.size.y, groundMap.origin.y); y < Math.Max(groundMap.size.y, groundMap.origin.y + groundMap.size.y); y++)
            {
                // Copying origin keeps its z; only x and y are replaced.
                Vector3Int currentCoords = groundMap.origin;
                currentCoords.x = x;
                currentCoords.y = y;

                Tile match = groundMap.GetTile<Tile>(currentCoords);
                if(match  != null)
                {
                    if(match.name == "foundation_block") // set up obelisk
                    {

                        navMap.SetTile(currentCoords, pathStop);
                        Debug.Log("setting nav obstacle at " + currentCoords);

                        // Random.Range(6, 10) with ints gives heights 6 through 9.
                        GrowObelisk(currentCoords, Random.Range(6, 10), obeliskID  );
                        numberOfObelisks++;
                        obeliskID++;
                    }
                }
                else // it's still water; set up a nav gate here
                {
                    navMap.SetTile(currentCoords,  pathStop);
                }

            }
        }
    }

    /// <summary>
    /// Builds a name from one random pick in each of three lists, joined with no separator. "ron"
    /// appears twice in the last list, so it is twice as likely as any other ending.
    /// </summary>
    string NameObelisk()
    {
        List<string> firstNames = new List<string>();

        firstNames.Add("C'");
        firstNames.Add("F'");
        firstNames.Add("H'");
        firstNames.Add("Na-");
        firstNames.Add("Nafl'");
        firstNames.Add("Ng'");
        firstNames.Add("Nnn-");
        firstNames.Add("Ph'");
        firstNames.Add("Y");
        firstNames.Add("Ul");
        firstNames.Add("Zor");
        firstNames.Add("Lu");
        firstNames.Add("Omn");

        int firstIndex = Random.Range(0, firstNames.Count);
        string firstHalf = firstNames[firstIndex];

        List<string> middleNames = new List<string>();
        middleNames.Add("xitho");
        middleNames.Add("ftaghu");
        middleNames.Add("ni'");
        middleNames.Add("nulla");
        middleNames.Add("xtax'");
        middleNames.Add("zump");
        middleNames.Add("narga");
        middleNames.Add("thilho");
        middleNames.Add("hai");
        middleNames.Add("ro");
        middleNames.Add("nagulo");
        middleNames.Add("ulvo");
        middleNames.Add("lumno");
        middleNames.Add("bonda");
        middleNames.Add("arga");
        middleNames.Add("pepsi");
        middleNames.Add("blyxo");

        int middleIndex = Random.Range(0, middleNames.Count);
        string middleHalf = middleNames[middleIndex];

        List<string> lastNames = new List<string>();

        lastNames.Add("thagn");
        lastNames.Add("toth");
        lastNames.Add("vul");
        lastNames.Add("hotep");
        lastNames.Add("bugg'");
        lastNames.Add("vagl");
        lastNames.Add("narga");
        lastNames.Add("ron");
        lastNames.Add("'ilyaa");
        lastNames.Add("ron");
        lastNames.Add("dron");
        lastNames.Add("yarnak");
        lastNames.Add("ulth");
        lastNames.Add("stelae");
        lastNames.Add("chuck");
        lastNames.Add("oth");
        lastNames.Add("zon");


        int lastIndex = Random.Range(0, lastNames.Count);
        string lastHalf = lastNames[lastIndex];

        string obeliskName = firstHalf + middleHalf + lastHalf;

        return obeliskName;
    }

    void GrowObelisk(Vector3Int coords, int height, int obeliskNumber)
    {
        // The prefab spawns at the world position CellToWorld gives for this cell.
        Vector3 worldLocation = groundMap.CellToWorld(coords);
        GameObject newObelisk = Instantiate(obelisk, worldLocation, Quaternion.identity);
        ObeliskController obeliskController = newObelisk.GetComponent<ObeliskController>();


        string obeliskName = NameObelisk();

        obeliskController.obName = obeliskName;
        obeliskController.obID = obeliskNumber;
        obeliskController.obHeight = height;
        obeliskController.obCoords = coords;
        // Picked from the whole array, independently of defaultPattern.
        obeliskController.domainTile = domainPatterns[Random.Range(0, domainPatterns.Length)];

        // build the base
        Vector3Int baseCoords = new Vector3Int(coords.x, coords.y, coords.z+1);
        // The base sits one layer above the foundation cell's z.
        stacksMap.SetTile(baseCoords, block);

        // build the pillar
        for(int i = 1; i <= height -1; i++)
        {
            // Pillar layers use absolute z = 2 through height, while the base is relative to
            // coords.z. For a foundation at z 0 and height 6, the base is at 1, the pillar at 2–6
            // and the cap at 7.
            Vector3Int indexedCoords = new Vector3Int(coords.x, coords.y, (i+1));
            stacksMap.SetTile(indexedCoords, stackBlock);

        }

        // cap it. Add the final, gold block
        Vector3Int capCoords = new Vector3Int(coords.x, coords.y, height+1);
        stacksMap.SetTile(capCoords, capstone);


      }


    // Update is called once per frame
    void Update()
    {
        // Nothing here clears the flag once it is set, so it stays true until the next Start.
        if (player.transform.position.y < -40)
        {
            gameOver = true;
        }

        if (gameOver)
        {
            // Runs every frame while gameOver is true.
            gameOverScreen.SetActive(true);
        }

    }
}
