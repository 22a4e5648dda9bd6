/*
 * Shows the local time in this object's Text as a zero-padded 12-hour clock, refreshed every
 * frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GUIclock : MonoBehaviour
{
    private Text clockText;

    private void Awake()
    {
        clockText = GetComponent<Text>();
    }

    private void Start()
    {
    }

    private void Update()
    {
        DateTime time = DateTime.Now;

        int hour12 = time.Hour % 12;
        // Hour % 12 gives 0 for midnight and noon, which a 12-hour clock shows as 12; 13:05
        // becomes "01:05".
        if (hour12 == 0)
            hour12 = 12;
        string hour = LeadingZero(hour12); //12-hour
        string minute = LeadingZero(time.Minute);
        clockText.text = hour + ":" + minute;
    }

    string LeadingZero(int n)
    {
        return n.ToString().PadLeft(2, '0');
    }
}
