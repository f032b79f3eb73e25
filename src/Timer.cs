/*
 * Counts down from Length plus any added time. Update fires stored triggers from the largest down
 * and calls Stop at zero, which invokes Completed.
 */
using System;
using UnityEngine;

public class Timer : TimeManagement
{
    public float Length { get; set; }
    public float AddedTime { get; private set; }

    public Action Completed { get; set; }

    public float TimeLeft
    {
        get
        {
            if (StartTime < 0)
            {
                return 0;
            }
            // StartTime 10, Length 30 and AddedTime 5 at Time.time 20 leave 25 seconds; past the
            // end it reads 0, never negative.
            float timeLeft = (StartTime + Length + AddedTime) - Time.time;
            return timeLeft > 0 ? timeLeft : 0;
        }
    }

    public override void Start()
    {
        if (Length <= 0)
        {
            throw new Exception("You must set a length of time before starting a timer.");
        }
        base.Start();
    }

    public override void Stop()
    {
        // Stopping a timer that is not running does nothing, so Completed runs once per run.
        if (StartTime < 0)
        {
            return;
        }
        base.Stop();

        if (Completed != null)
        {
            Completed();
        }
    }

    public void AddTime(float timeToAdd)
    {
        AddedTime += timeToAdd;

        // oneSecondPassed is raised at once, but with the new seconds left rather than a
        // whole-second count.
        if (oneSecondPassed != null)
        {
            oneSecondPassed(this, TimeLeft);
        }
    }

    public override void Update()
    {

        if (StartTime < 0)
        {
            return;
        }
        base.Update();
        if (triggerTimeIndex < triggerTimes.Count)
        {
            // Triggers count down from the largest: a trigger of 10 fires once 10 seconds or fewer
            // remain.
            if (TimeLeft <= triggerTimes[triggerTimes.Count - 1 - triggerTimeIndex])
            {
                timeTriggered(triggerTimes[triggerTimes.Count - 1 - triggerTimeIndex], triggerTimeIndex);
                triggerTimeIndex++;
            }
        }
        if (TimeLeft <= 0)
        {
            Stop();
        }
    }
}
