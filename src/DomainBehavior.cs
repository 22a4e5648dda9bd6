/*
 * Handles colliders entering an obelisk's domain trigger. When the "Player"-tagged object enters
 * without an agreement for this obelisk and is not falling, input is locked and the agreement
 * letter is written and animated in. A player who has an agreement instead sees a scroll above the
 * obelisk showing the current debt. Start looks up shared scene objects by name and the obelisk by
 * ID, so obeliskID must be set before Start. Any collider leaving fires the scroll's exit trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;

public class DomainBehavior : MonoBehaviour
{

    public int obeliskID;

    public string obeliskName;
    public int obeliskHeight;

    public GameObject playerObject;
    public GameObject obeliskObject;
    ObeliskController obeliskController;

    public List<Collider2D> triggered = new List<Collider2D>();

    public GameObject letterObject;
    public GameObject scrollPopup;
    public GameObject scrollDebtText;
    bool hasAgreement;

    public Tilemap obTilemap;

    Animator letterAnimator;
    public Animator scrollAnimator;

    public AudioClip hum;
    public AudioSource obeliskAudio;

    public List<Vector3Int> domainCells;

    void OnTriggerEnter2D(Collider2D target)
    {
        Debug.Log(obeliskID + " collided with " + target, gameObject);
       
        // Every entering collider is appended, whatever its tag, with no duplicate check.
        triggered.Add(target);


        // This is read before the tag check, so playerObject must already be found even when some
        // other collider enters.
        bool isfalling = playerObject.GetComponent<PlayerController>().falling;

        if (target.tag == "Player")
        {



            List<int> entranceAgreements = playerObject.GetComponent<PlayerController>().agreements;
            hasAgreement = false;

            if(entranceAgreements.Contains(obeliskID))
            {
                hasAgreement = true;
            }

            if (!hasAgreement && !isfalling)
            {
                // This lock pairs with the ToggleInputLock call in the letter's accept or decline
                // handler.
                playerObject.GetComponent<PlayerController>().ToggleInputLock();
                letterObject.GetComponent<AgreementBehavior>().WriteAgreement(obeliskName, obeliskHeight, obeliskID);
              
                letterAnimator.SetTrigger("letterIn");
            }

            if(hasAgreement)
            {
                Vector3 obPos = obeliskController.gameObject.transform.position;
                // The scroll sits half a unit above the obelisk per block of height; for example,
                // a height of 8 places it 4 units up.
                scrollPopup.transform.position = new Vector3(obPos.x, obPos.y + (obeliskHeight * .5f), 1); // 1 is on top of everything; sorting has been too fussy thus far
                scrollPopup.SetActive(true);
                scrollAnimator.SetTrigger("scrollIn");
                // The debt shown is the value read on entry; it is not refreshed while the scroll
                // stays up.
                scrollDebtText.GetComponent<Text>().text = obeliskController.playerDebt + " stones";
                scrollDebtText.GetComponent<Text>().enabled = true;
            }
        
        }

    }

    void OnTriggerExit2D(Collider2D target)
    {
        scrollAnimator.SetTrigger("scrollOut");

    }
        // Start is called before the first frame update
    void Start()
    {

        playerObject = GameObject.FindWithTag("Player");

        scrollPopup = GameObject.Find("Scroll");
        scrollDebtText = GameObject.Find("scrollText");

        letterObject = GameObject.Find("Letter");
        letterAnimator = letterObject.GetComponent<Animator>();
        scrollAnimator = scrollPopup.GetComponent<Animator>();

        obeliskController = ObeliskManager.GetByID(obeliskID);

        obTilemap = GetComponent<Tilemap>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
