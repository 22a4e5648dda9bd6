/*
 * Counts cycleTime down each frame and shows whole minutes and seconds in timerText. When
 * useEventTimer is set, it fires a tick event about once per second and a cycle event when the
 * countdown reaches zero, then restarts from the starting value. Without useEventTimer the
 * countdown runs below zero and never resets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Timer : MonoBehaviour
{

    private float startingTime;
    public float cycleTime;
    private float tickTime;
    public Text timerText;
    private float minutes;
    private float seconds;
    [Header("--Event Timer--")]
    public bool useEventTimer;
    public UnityEvent TimerCycleEvent;
    public UnityEvent TimerTickEvent;


    // Use this for initialization
    void Start()
    {
        startingTime = cycleTime;
        tickTime = 1;
    }

    // Update is called once per frame
    void Update()
    {
        cycleTime -= Time.deltaTime;
        tickTime -= Time.deltaTime;

        minutes = (int)(cycleTime / 60);
        seconds = (int)(cycleTime % 60);
        timerText.text = minutes.ToString() + " : " + seconds.ToString();

        if (useEventTimer)
        {
            // Event Call Tick
            if(tickTime <= 0.0f)
            {
                // Adding 1 keeps the overshoot, so ticks average one per second.
                tickTime += 1;
                Debug.Log("Timer Tick Event");
                TimerTickEvent.Invoke();
            }

            // Event Call Cycle
            if (cycleTime <= 0.0f)
            {

                cycleTime = startingTime; // make time loop
                Debug.Log("Timer Cycle Event");
                TimerCycleEvent.Invoke();
            }          
        }      
    }
}
