/*
 * Keeps a static registry of every ObeliskController, filled from their Awake, and looks obelisks
 * up by id with a linear search. AggregateDebt totals the per-obelisk debts for the player, and
 * SendBills puts one bill on the screen canvas for each delinquent obelisk id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObeliskManager : MonoBehaviour
{
    static ObeliskManager Instance;
    /// <summary>
    /// Static, so obelisks can register without a manager instance; GetByID returns the first entry
    /// with a matching id, or null when none matches.
    /// </summary>
    public static List<ObeliskController> AllObelisks = new List<ObeliskController>();
    private ObeliskController currentObelisk;
    public GameObject billObject;
    public GameObject screenCanvas;

    public static void Register(ObeliskController obCont)
    {
        AllObelisks.Add(obCont);
    }

    public static ObeliskController GetByID(int id)
    {
        foreach (ObeliskController obelisk in AllObelisks)
        {
            if (obelisk.obID == id) return obelisk;
        }
        return null;
    }

    public void AggregateDebt()
    {
        int totalDebt = 0;
        foreach (ObeliskController ob in AllObelisks)
        {
            totalDebt += ob.playerDebt;
        }
        PlayerController.Instance.changeDebt(totalDebt);
    }

    public void SendBills()
    {
        // Each bill's pivot y starts at 0.5 and rises by 0.05, so the first three bills use 0.5,
        // 0.55 and 0.6 and appear offset from one another.
        float yOffset = 0.5f;
        Vector3 screenPosition = Vector3.zero;
        Debug.Log(" SendBills triggered... ");
        
        // for each delinquent, instantiate the prefab as a child of the canvas, 
        // populate it with the appropriate info, and push it to the bill process
        
        foreach (int ob in PlayerController.Instance.delinquents)
        {
            Debug.Log(ob + " debt");
            // Position the prefab on the canvas.
            screenPosition = new Vector3(0, 0, 0);


            
            GameObject thisBill = Instantiate(billObject, screenPosition, Quaternion.identity);

            var myRectTransform = thisBill.transform as RectTransform;
            myRectTransform.pivot = new Vector2(0.5f, yOffset);

            // Passing false keeps the bill's local layout values instead of preserving its world
            // position when it moves under the canvas.
            thisBill.transform.SetParent(screenCanvas.transform, false);

            ObeliskController thisOb = GetByID(ob);

            
            
            Debug.Log(thisOb.obName + " is assessing...");
            thisBill.GetComponent<BillBehavior>().WriteBill(thisOb);
            yOffset += 0.05f;

        }
    }

    void Start()
        {
        
        }
    }
