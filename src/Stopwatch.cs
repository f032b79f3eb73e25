/*
 * Counts up from Start. Stop saves the finish time and elapsed seconds, and Update fires stored
 * trigger times in ascending order as elapsed time passes them.
 */
using UnityEngine;

public class Stopwatch : TimeManagement
{
    public float CompleteTime { get; private set; }
    public float CompleteElapsedTime { get; private set; }

    public Stopwatch()
    {
        StartTime = -1;
    }

    public override void Stop()
    {
        if (StartTime < 0)
        {
            return;
        }
        CompleteTime = Time.time;
        CompleteElapsedTime = CompleteTime - StartTime;

        StartTime = -1;
        base.Stop();
    }

    public override void Update()
    {
        if (StartTime < 0)
        {
            return;
        }
        base.Update();
        // At most one trigger fires per Update: if triggers 1 and 2 have both passed, 1 fires now
        // and 2 on the next call.
        if (triggerTimeIndex < triggerTimes.Count && (Time.time - StartTime) >= triggerTimes[triggerTimeIndex])
        {
            timeTriggered(triggerTimes[triggerTimeIndex], triggerTimeIndex);
            triggerTimeIndex++;
        }
    }
}
