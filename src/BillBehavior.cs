/*
 * Shows an overdue-payment notice for one obelisk and dismisses it when clicked. WriteBill calls
 * ToggleInputLock, blocks the obelisk's domain, writes the notice text, then plays the "letterIn"
 * animation and sound. A click on this object calls ToggleInputLock again and plays "letterOut".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BillBehavior : MonoBehaviour, IPointerClickHandler
{

    public Animator billAnimator;
    public string billString;
    bool billed;
    public GameObject billText;

    public AudioSource billAudio;
    public AudioClip billSound;


    // Start is called before the first frame update
    void Start()
    {
        // The text object is found by name at Start, which replaces any Inspector assignment.
        // WriteBill needs it found before it runs.
        billText = GameObject.Find("BillText");
    }

    public void WriteBill(ObeliskController thisObelisk)
    {
        PlayerController playa = PlayerController.Instance;

        playa.ToggleInputLock();

        thisObelisk.BlockDomainToggle(thisObelisk.obID, true);

        billString = "This notice is to inform you that by the date of this letter, we have not yet received your daily payment to the great obelisk " + thisObelisk.obName + ". Access to the territory of the obelisk will be denied until your work agreement is once again fulfilled with the stones that you legally owe.";

        billText.GetComponent<Text>().text = billString;
        billAnimator.SetTrigger("letterIn");
        billAudio.PlayOneShot(billSound);
        Debug.Log(thisObelisk.obName + " wrote you a bill!");
        

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        print("I was clicked");
        PlayerController playa = PlayerController.Instance;
        // Pairs with the ToggleInputLock call in WriteBill, so each bill shown takes one click to
        // release input.
        playa.ToggleInputLock();
        billAnimator.SetTrigger("letterOut");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
