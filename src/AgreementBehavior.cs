/*
 * Shows the join-offer letter for an obelisk domain and applies the player's answer.
 * WriteAgreement fills the letter's title, body text and splash image, and stores the obelisk ID.
 * AcceptAgreement and DeclineAgreement read that stored ID back, so WriteAgreement must run first
 * for the matching obelisk. Accepting adds debt to the obelisk, records the ID in the player's
 * agreements and delinquents lists, and calls BlockDomainToggle with false; declining calls it
 * with true. Both answers fire the letter's "letterOut" trigger and call the player's
 * ToggleInputLock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AgreementBehavior : MonoBehaviour
{
    Animator letterAnimator;
    string[] letterStrings;
    string letterText;

    public GameObject bodyText;
    public GameObject titleText;
    public List<Sprite> splashImages;

    public Image letterImage;

    public Animator billAnimator;
    public string billString;
    bool billed;
    public GameObject billText;

    public GameObject playerObject;

    public int thisObeliskID;

    public AudioSource agreementAudio;
    public AudioClip letterSound;
    public AudioClip agreementSound;

    // Start is called before the first frame update
    void Start()
    {
        // The letter's Animator is on this same object, and both answer methods fire its
        // "letterOut" trigger.
        letterAnimator = GetComponent<Animator>();
        playerObject = GameObject.FindWithTag("Player");

    }

    public void WriteAgreement(string obeliskName, int obeliskHeight, int obeliskID)
    {
        // Height is scaled by ten for the text, so a height of 7 reads as "70 feet high".
        // AcceptAgreement uses the same factor to work out the debt.
        int obHeightInFeet = obeliskHeight * 10;

        thisObeliskID = obeliskID;

        letterStrings = new string[] { "A loan agreement with the benevolent Obelisk " + obeliskName + " means unrestricted travel throughout it's expansive lands, and a feeling of security that comes from being backed by the authority of an obelisk " + obHeightInFeet + " feet high.  Enjoy convenient payment terms and exclusive member benefits. A new life begins today.  Take the pledge and join the domain of " + obeliskName + " right now while these unprecidented rates are available.", "Explore a world of possibilities as a valued member of the " + obeliskName + " family.  The time is now. Access power that is only limited by your imagination. Welcome home.", "Congratulations! You have been selected from hundreds of applicants to join the autonomous zone of " + obeliskName + ". As a respected member of the elite, you will enjoy the kind of comfort and security that can only come under the shadow of an obelisk that is " + obHeightInFeet + " feet high.  This is an opportunity like no other. An agreement with " + obeliskName + " means unparalleled access to territory and materials. This offer will not last- join today!" };
        // Random.Range with int arguments excludes the upper bound, so each of the three texts can
        // be picked.
        letterText = letterStrings[Random.Range(0, letterStrings.Length)];
        bodyText.GetComponent<Text>().text = letterText;
        titleText.GetComponent<Text>().text = "Join " + obeliskName;

        // This line throws if splashImages is empty, because the index is taken from an empty
        // range.
        letterImage.GetComponent<Image>().sprite = splashImages[Random.Range(0, splashImages.Count)];

        agreementAudio.PlayOneShot(letterSound);


    }

    public void AcceptAgreement()
    {
        ObeliskController obeliskController = ObeliskManager.GetByID(thisObeliskID);

        // Debt grows by ten stones per block of height; for example, a height of 8 adds 80.
        obeliskController.playerDebt += obeliskController.obHeight * 10;

        // DomainBehavior checks this list when the player enters, so after this line the offer
        // letter is not shown again for this obelisk.
        playerObject.GetComponent<PlayerController>().agreements.Add(thisObeliskID);
        letterAnimator.SetTrigger("letterOut");
        playerObject.GetComponent<PlayerController>().ToggleInputLock();
        PlayerController.Instance.delinquents.Add(thisObeliskID);
        // Passes false where DeclineAgreement passes true for the same obelisk ID.
        obeliskController.BlockDomainToggle(thisObeliskID, false);
        agreementAudio.PlayOneShot(agreementSound);
    }

    public void DeclineAgreement()
    {
        letterAnimator.SetTrigger("letterOut");
        playerObject.GetComponent<PlayerController>().ToggleInputLock();
        ObeliskController obeliskController = ObeliskManager.GetByID(thisObeliskID);
        obeliskController.BlockDomainToggle(thisObeliskID, true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
