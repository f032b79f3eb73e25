/*
 * Base for Timer and Stopwatch: a StartTime of -1 marks a stopped clock, and Start records
 * Time.time once. Update raises oneSecondPassed whenever the whole-second part of scaled time
 * changes. Trigger times are kept sorted for subclasses to fire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeManagement
{
    public delegate void TimeEvent(TimeManagement sender, float time);
    public TimeEvent oneSecondPassed;

    public float StartTime { get; protected set; }

    public delegate void TimeTrigger(float time, int triggerIndex);
    public TimeTrigger timeTriggered;

    protected List<float> triggerTimes = new List<float>();
    protected int triggerTimeIndex = 0;

    int previousSecond;
    public TimeManagement()
    {
        StartTime = -1;
    }
    /// <summary>
    /// Keeps triggerTimes in ascending order; e.g. with 5 and 10 stored, adding 3 puts it first.
    /// </summary>
    public void TriggerTime(float time)
    {
        if (triggerTimes.Count == 0)
        {
            triggerTimes.Add(time);
            return;
        }
        // Scanning from the end, the time goes just after the last smaller value, and i reaching
        // -1 puts it first; an equal value is inserted before the existing one.
        for (int i = triggerTimes.Count - 1; i >= -1; --i)
        {
            if (i < 0 || triggerTimes[i] < time)
            {
                triggerTimes.Insert(i + 1, time);
                break;
            }
        }
    }

    public virtual void Start()
    {
        // A second Start while running keeps the first start time.
        if (StartTime >= 0)
        {
            return;
        }

        StartTime = Time.time;
        previousSecond = (int)(Time.time * Time.timeScale);
    }

    public virtual void Stop()
    {
        StartTime = -1;
    }

    public virtual void Update()
    {
        if (oneSecondPassed != null)
        {
            // At Time.time 3.7 with timeScale 1, previousSecond is 3; once time passes 4.0, the
            // event fires with 4.
            if ((int)(Time.time * Time.timeScale) != previousSecond)
            {
                previousSecond = (int)(Time.time * Time.timeScale);
                oneSecondPassed(this, previousSecond);
            }
        }

        if (triggerTimes.Count == 0)
        {
            return;
        }
        // Once any trigger time is stored, a timeTriggered handler is required, and Update throws
        // without one.
        if (timeTriggered == null)
        {
            throw new Exception("The timeTriggered event cannot be null if time trigger tiems are available.");
        }
    }
}
