/*
 * Runs callbacks after a delay. TimeEvent files each action under its end time in a static
 * dictionary. Update on an active instance runs and removes every list whose time has come, so
 * actions only run while some instance is updating.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimedGameAction : MonoBehaviour
{
    List<float> removeKeys = new List<float>();
    static Dictionary<float, List<System.Action>> actions = new Dictionary<float, List<System.Action>>();

    public static void TimeEvent(System.Action action, float time)
    {
        // The delay is multiplied by timeScale: at Time.time 10, a delay of 2 at scale 0.5 gives
        // end time 11. Actions with equal end times share one list.
        var end = Time.time + time * Time.timeScale;

        if (!actions.ContainsKey(end))
            actions.Add(end, new List<System.Action>());

        actions[end].Add(action);
    }

    private void Update()
    {
        // A copy of the keys is walked and removals are collected in removeKeys, so the dictionary
        // isn't changed while it is being enumerated.
        foreach(var time in new List<float>(actions.Keys))
        {
            if (time <= Time.time)
            {
                foreach (var act in actions[time])
                    act();

                removeKeys.Add(time);
            }
        }

        if (removeKeys.Count > 0)
        {
            foreach (var key in removeKeys)
                actions.Remove(key);

            removeKeys.Clear();
        }
    }
}
