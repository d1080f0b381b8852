/*
 * Counts down against Unity's Time.time. Start sets a start and end time, IsDone and JustFinished
 * poll them, Restart moves the window forward by its own length, and End forces it to finish.
 */
using UnityEngine;

public class Timer
{
    public bool IsDone
    {
        get { return Time.time >= TimeDone; }
    }
    public bool JustFinished
    {
        get 
        {
            // Latches: after the end time this returns true on the first read only, until Start or
            // Restart clears TimerEnded.
            if (Time.time >= TimeDone && TimerEnded == false)
            {
                TimerEnded = true;
                return true;
            }

            return false;
        }
    }
    public float Elapsed
    {
        get { return (Time.time - TimeStart); }
    }

    public float TimeStart;
    public float TimeDone;

    public bool Dormant = true;

    private bool TimerEnded = false;

    public Timer()
    {
        //default value is 0.0f;
    }

    public void Start(float timerVal)
    {
        this.TimeStart = Time.time;
        this.TimeDone = Time.time + timerVal;
        this.TimerEnded = false;
        Dormant = false;
    }

    public void Restart()
    {
        // The window moves by its length from the old end, not from now. For example, Start(2) at
        // time 10 gives 10 to 12, and Restart then gives 12 to 14.
        float timerVal = TimeDone - TimeStart;
        TimeStart += timerVal;
        TimeDone += timerVal;
        this.TimerEnded = false;
    }

    public void End()
    {
        this.TimeDone = Time.time;
        this.TimerEnded = true;
        Dormant = true;
    }
}
